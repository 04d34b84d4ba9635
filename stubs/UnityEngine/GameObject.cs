// Stand-in for UnityEngine.GameObject and SendMessageOptions: components, activity, tags, look-ups and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps components in a list headed by the Transform and registers each new object in
	/// World.objects. Look-ups scan that list in order, and child, name and tag searches skip
	/// objects inactive in the hierarchy. Messages go through World.Send, and World.Require is told
	/// whether anyone answered. A parentless object counts as active unless it is marked as an
	/// asset.
	/// </summary>
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool kept;
		internal bool asset;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			this.components.Add(transform);
			World.objects.Add(this);
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get { return selfActive; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		internal bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parentTransform;
				return selfActive && (p == null ? !asset : p.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (value == selfActive)
			{
				return;
			}
			bool was = activeInHierarchy;
			selfActive = value;
			World.Switched(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = AddRaw(componentType);
			if (activeInHierarchy)
			{
				World.Wake(c);
			}
			return c;
		}

		internal Component AddRaw(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
			{
				if (c is T)
				{
					return (T)c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.FindAll(delegate(Component c) { return c is T; }).ConvertAll(delegate(Component c) { return (T)c; }).ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found) where T : Component
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, found);
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			World.Require(World.Send(this, methodName, value), methodName, options);
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			World.Require(Broadcast(this, methodName, parameter), methodName, options);
		}

		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			bool found = World.Send(go, methodName, parameter);
			foreach (Transform child in go.transform.children.ToArray())
			{
				found |= Broadcast(child.gameObject, methodName, parameter);
			}
			return found;
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			for (Transform t = transform; t != null; t = t.parentTransform)
			{
				found |= World.Send(t.gameObject, methodName, value);
			}
			World.Require(found, methodName, options);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject go in World.objects)
			{
				Transform t = go.transform;
				int i = path.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == path[i])
				{
					t = t.parentTransform;
					i--;
				}
				if (go.activeInHierarchy && (i < 0 || (i == 0 && path[0] == "" && t == null)))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Any tag string is accepted here and an unknown tag gives an empty array, unlike Unity,
		/// which throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return World.objects.FindAll(delegate(GameObject go) { return go.tag == tag && go.activeInHierarchy; }).ToArray();
		}
	}
}
