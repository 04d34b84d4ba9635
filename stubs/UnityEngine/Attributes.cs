// Stand-in for the UnityEngine attributes the scripts carry (the editor reads them; here they only mark).
using System;

namespace UnityEngine
{
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}
}
