// Stand-in for UnityEngine.Transform: position and scale in a parent hierarchy; rotation is always identity.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + Mul(parentTransform.lossyScale, localPosition); }
			set { localPosition = parentTransform == null ? value : Div(value - parentTransform.position, parentTransform.lossyScale); }
		}

		/// <summary>
		/// This is internal here, while Unity makes lossyScale public. It also ignores rotation and
		/// multiplies scales axis by axis.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Mul(parentTransform.lossyScale, localScale); }
		}

		public Quaternion rotation
		{
			get { return Quaternion.identity; }
			// Assigned rotations are dropped, whereas Unity stores and applies them.
			set { }
		}

		public Vector3 up { get { return Vector3.up; } }
		public int childCount { get { return children.Count; } }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (value == parentTransform)
				{
					return;
				}
				bool was = gameObject.activeInHierarchy;
				Vector3 p = position, s = lossyScale;
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				position = p;
				localScale = value == null ? s : Div(s, value.lossyScale);
				World.Switched(gameObject, was);
			}
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			return Div(position - this.position, lossyScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return direction;
		}

		public void Translate(Vector3 translation)
		{
			position = position + translation;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		internal static Vector3 Mul(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}
	}
}
