// Stand-in for UnityEngine's Mesh, MeshFilter, Renderer, MeshRenderer, Material, Texture and Texture2D.
namespace UnityEngine
{
	/// <summary>
	/// Array properties copy on get and set, and MeshFilter.mesh and Renderer.material hand each
	/// owner its own copy.
	/// </summary>
	public class Mesh : Object
	{
		internal MeshFilter owner;
		Vector3[] verts = new Vector3[0];
		Color[] cols = new Color[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set { verts = (Vector3[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])cols.Clone(); }
			set { cols = (Color[])value.Clone(); }
		}

		/// <summary>
		/// Empty here, as is RecalculateBounds, unlike Unity's.
		/// </summary>
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.verts = verts;
			m.cols = cols;
			return m;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; }
		}

		public Mesh mesh
		{
			get
			{
				if (shared == null || shared.owner != this)
				{
					shared = shared == null ? new Mesh() : shared.Copy();
					shared.owner = this;
				}
				return shared;
			}
			set { shared = value; }
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		internal byte[] data;

		internal Texture2D(byte[] data)
		{
			this.data = data;
		}
	}

	public class Material : Object
	{
		internal Renderer owner;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;

		public Material material
		{
			get
			{
				if (mat == null || mat.owner != this)
				{
					Material copy = new Material();
					copy.mainTexture = mat == null ? null : mat.mainTexture;
					copy.owner = this;
					mat = copy;
				}
				return mat;
			}
			set { mat = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
