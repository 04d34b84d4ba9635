// Stand-in for UnityEngine.Object: names, the destroyed-is-null rule, Destroy, DontDestroyOnLoad and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Treats a destroyed object as null in comparisons and conversions. Instantiate copies the
	/// whole GameObject tree while inactive, copies fields and remaps references into the tree to
	/// the copies, then restores activity and activates the copy through World.
	/// </summary>
	public class Object
	{
		static int count;
		internal readonly int id = ++count;
		internal bool destroyed;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		public static void Destroy(Object obj)
		{
			if (obj && !World.doomed.Contains(obj))
			{
				World.doomed.Add(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null)
			{
				go.kept = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero);
		}

		/// <summary>
		/// The rotation is ignored here, unlike Unity, which applies it to the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position);
		}

		static Object Clone(Object original, bool placed, Vector3 position)
		{
			Component oc = original as Component;
			// Any other Object throws an InvalidCastException here, unlike Unity, which clones it.
			GameObject src = oc != null ? oc.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, map, null);
			foreach (KeyValuePair<Object, Object> p in map)
			{
				if (p.Key is Component && !(p.Key is Transform))
				{
					CopyFields(p.Key, p.Value, map);
				}
			}
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = placed ? position : src.transform.position;
			copy.selfActive = src.selfActive;
			if (copy.activeInHierarchy)
			{
				World.Activate(copy);
			}
			return oc != null ? map[oc] : copy;
		}

		static GameObject CopyTree(GameObject g, Dictionary<Object, Object> map, Transform parent)
		{
			GameObject c = new GameObject(g.name);
			c.selfActive = false;
			c.tag = g.tag;
			c.layer = g.layer;
			map[g] = c;
			map[g.transform] = c.transform;
			c.transform.localPosition = g.transform.localPosition;
			c.transform.localScale = g.transform.localScale;
			if (parent != null)
			{
				c.transform.parentTransform = parent;
				parent.children.Add(c.transform);
			}
			foreach (Component comp in g.components)
			{
				if (!(comp is Transform))
				{
					map[comp] = c.AddRaw(comp.GetType());
				}
			}
			foreach (Transform child in g.transform.children)
			{
				CopyTree(child.gameObject, map, c.transform);
			}
			c.selfActive = g.selfActive;
			return c;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(flags))
				{
					bool serialized = standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (serialized && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
					{
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
			Behaviour b = from as Behaviour;
			if (b != null)
			{
				((Behaviour)to).on = b.on;
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object m;
			if (o != null && map.TryGetValue(o, out m))
			{
				return m;
			}
			Array a = v as Array;
			if (a != null && a.Rank == 1)
			{
				Array n = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
				{
					for (int i = 0; i < n.Length; i++)
					{
						n.SetValue(Remap(a.GetValue(i), map), i);
					}
				}
				return n;
			}
			IList l = v as IList;
			if (l != null && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l)
				{
					n.Add(Remap(e, map));
				}
				return n;
			}
			return v;
		}
	}
}
