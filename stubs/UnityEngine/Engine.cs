// Stand-in for what Unity does from outside the scripts: the host's calls (Engine) and the world and frame loop behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static event Action resetting;

		public static void Reset()
		{
			World.Reset();
			if (resetting != null)
			{
				resetting();
			}
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				World.Frame();
			}
		}

		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			Application.scenes[name] = new KeyValuePair<int, Action>(buildIndex, build);
		}

		public static void SetPlaying(bool playing)
		{
			Application.isPlaying = playing;
		}

		public static GameObject Prefab(GameObject go)
		{
			bool was = go.activeInHierarchy;
			go.asset = true;
			go.selfActive = true;
			World.Switched(go, was);
			return go;
		}

		internal static void Later(Action a)
		{
			World.later.Add(a);
		}
	}

	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> doomed = new List<Object>();
		internal static readonly List<Action> later = new List<Action>();
		static readonly Dictionary<Type, Dictionary<string, List<MethodInfo>>> methods = new Dictionary<Type, Dictionary<string, List<MethodInfo>>>();
		internal static int frame;
		internal static bool inFrame;

		internal static void Frame()
		{
			frame++;
			inFrame = true;
			Time.Advance();
			Action[] actions = later.ToArray();
			later.Clear();
			foreach (Action a in actions)
			{
				try
				{
					a();
				}
				catch (Exception e)
				{
					Log(e);
				}
			}
			Flush();
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
			{
				if (b.awoken && !b.started && Runs(b))
				{
					b.started = true;
					Call(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
			{
				if (b.started && Runs(b))
				{
					Call(b, "Update", null);
				}
			}
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.Ready)
				{
					c.Resume();
				}
			}
			// OnGUI runs once per frame here, unlike Unity, which calls it once per GUI event,
			// often several times a frame.
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
			{
				if (b.started && Runs(b))
				{
					Call(b, "OnGUI", null);
				}
			}
			// Physics.Step is called once, after Update, coroutines and OnGUI, unlike Unity, which
			// runs its fixed physics steps before Update.
			Physics.Step();
			foreach (Behaviour b in Live<Behaviour>())
			{
				if (Runs(b))
				{
					b.EngineTick();
				}
			}
			Flush();
			Action load = Application.pendingLoad;
			Application.pendingLoad = null;
			if (load != null)
			{
				load();
			}
			Input.EndFrame();
			inFrame = false;
		}

		static bool Runs(Behaviour b)
		{
			return b.on && !b.destroyed && b.gameObject.activeInHierarchy && (Application.isPlaying || b.GetType().IsDefined(typeof(ExecuteInEditMode), true));
		}

		internal static List<T> Live<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.activeInHierarchy)
				{
					found.AddRange(go.GetComponents<T>());
				}
			}
			return found;
		}

		internal static void Log(Exception e)
		{
			Console.WriteLine("Exception: " + e);
		}

		internal static bool Call(Component c, string name, object arg)
		{
			MonoBehaviour m = c as MonoBehaviour;
			MethodInfo mi = m == null || m.destroyed ? null : Find(m.GetType(), name, arg);
			if (mi == null)
			{
				return false;
			}
			object r = null;
			try
			{
				r = mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException);
			}
			IEnumerator routine = r as IEnumerator;
			if (routine != null)
			{
				m.StartCoroutine(routine);
			}
			return true;
		}

		static MethodInfo Find(Type t, string name, object arg)
		{
			Dictionary<string, List<MethodInfo>> byName;
			if (!methods.TryGetValue(t, out byName))
			{
				byName = new Dictionary<string, List<MethodInfo>>();
				BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (Type x = t; x != typeof(MonoBehaviour); x = x.BaseType)
				{
					foreach (MethodInfo m in x.GetMethods(flags))
					{
						List<MethodInfo> list;
						if (!byName.TryGetValue(m.Name, out list))
						{
							byName[m.Name] = list = new List<MethodInfo>();
						}
						list.Add(m);
					}
				}
				methods[t] = byName;
			}
			List<MethodInfo> found;
			MethodInfo none = null, one = null;
			if (byName.TryGetValue(name, out found))
			{
				foreach (MethodInfo m in found)
				{
					ParameterInfo[] p = m.GetParameters();
					if (m.IsGenericMethodDefinition || p.Length > 1)
					{
						continue;
					}
					if (p.Length == 0)
					{
						none = none ?? m;
					}
					else if (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))
					{
						one = one ?? m;
					}
				}
			}
			return arg == null ? none ?? one : one ?? none;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			bool found = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					found |= Call(c, name, arg);
				}
			}
			return found;
		}

		internal static void Require(bool found, string name, SendMessageOptions options)
		{
			if (!found && options == SendMessageOptions.RequireReceiver)
			{
				Console.WriteLine("SendMessage " + name + " has no receiver!");
			}
		}

		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake", null);
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.on && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				Call(b, "OnEnable", null);
			}
		}

		internal static void Switched(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now && !was)
			{
				Activate(go);
			}
			else if (was && !now)
			{
				Deactivate(go);
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!c.destroyed && go.activeInHierarchy)
				{
					Wake(c);
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
			{
				if (t.gameObject.activeInHierarchy)
				{
					Activate(t.gameObject);
				}
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.on && b.awoken)
				{
					Call(b, "OnDisable", null);
				}
				StopCoroutines(c);
			}
			foreach (Transform t in go.transform.children.ToArray())
			{
				if (t.gameObject.selfActive)
				{
					Deactivate(t.gameObject);
				}
			}
		}

		static void StopCoroutines(Component c)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == c)
				{
					co.Stop();
				}
			}
		}

		static void Flush()
		{
			while (doomed.Count > 0)
			{
				Object[] list = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in list)
				{
					GameObject go = o as GameObject;
					Component c = o as Component;
					if (go != null)
					{
						Kill(go);
					}
					else if (c != null)
					{
						Remove(c);
					}
					else
					{
						o.destroyed = true;
					}
				}
			}
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			if (go.activeInHierarchy)
			{
				Deactivate(go);
			}
			Farewell(go);
			if (go.transform.parentTransform != null)
			{
				go.transform.parentTransform.children.Remove(go.transform);
			}
			Bury(go);
		}

		static void Farewell(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.awoken)
				{
					Call(c, "OnDestroy", null);
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
			{
				Farewell(t.gameObject);
			}
		}

		static void Bury(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				StopCoroutines(c);
			}
			foreach (Transform t in go.transform.children)
			{
				Bury(t.gameObject);
			}
		}

		static void Remove(Component c)
		{
			if (c.destroyed || c is Transform)
			{
				return;
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.on && b.awoken && b.gameObject.activeInHierarchy)
			{
				Call(b, "OnDisable", null);
			}
			if (c.awoken)
			{
				Call(c, "OnDestroy", null);
			}
			StopCoroutines(c);
			c.gameObject.components.Remove(c);
			c.destroyed = true;
		}

		internal static void Clear()
		{
			Flush();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parentTransform == null && !go.kept && !go.asset)
				{
					Kill(go);
				}
			}
		}

		internal static void LevelWasLoaded(int index)
		{
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
			{
				Call(b, "OnLevelWasLoaded", index);
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			coroutines.Clear();
			doomed.Clear();
			later.Clear();
			frame = 0;
			inFrame = false;
			Time.Reset();
			Random.rng = new System.Random(Random.defaultSeed);
			Application.Reset();
			Physics.Reset();
		}
	}
}
