// Stand-in for the WarpSpeed namespace: two files import it and use nothing from it.
namespace WarpSpeed
{
	// An empty namespace is not visible from another assembly; this holds it.
	internal class Namespace
	{
	}
}
