// Stand-in for UnityEngine.Behaviour: a component that can be enabled; the loop ticks engine behaviours each frame.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (value == on)
				{
					return;
				}
				on = value;
				if (awoken && !destroyed && gameObject.activeInHierarchy)
				{
					World.Call(this, value ? "OnEnable" : "OnDisable", null);
				}
			}
		}

		internal virtual void EngineTick()
		{
		}
	}
}
