// Stand-in for the engine (Unity): Camera, colliders, meshes and renderers holding their data (no rendering).
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float aspect => (float)pixelWidth / pixelHeight;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public static Camera main {
			get { foreach (Camera c in EngineHost.Find(typeof(Camera), false)) if (c.enabled && c.tag == "MainCamera") return c; return null; }
		}
		/// <summary>
		/// orthographic is never read, so points are always mapped orthographically over the whole
		/// screen, while Unity projects in perspective for a non-orthographic camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float h = orthographicSize;
			var l = new Vector3((p.x / pixelWidth * 2 - 1) * h * aspect, (p.y / pixelHeight * 2 - 1) * h, p.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = orthographicSize;
			return new Vector3((l.x / (h * aspect) + 1) * 0.5f * pixelWidth, (l.y / h + 1) * 0.5f * pixelHeight, l.z);
		}
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Material : Object { }

	public class Font : Object {
		/// <summary>
		/// The body is empty here, while Unity adds the requested glyphs to the font texture.
		/// </summary>
		public void RequestCharactersInTexture(string characters, int size = 0) { }
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		/// <summary>
		/// The stored material is returned as it is, while Unity's getter first gives the renderer
		/// its own copy of a shared material.
		/// </summary>
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component {
		Mesh _mesh;
		public Mesh mesh {
			get {
				if (destroyed) return null;
				if ((object)_mesh == null) _mesh = new Mesh { owner = this };
				else if (_mesh.owner != this) { _mesh = (Mesh)_mesh.Copy(); _mesh.owner = this; }
				return _mesh;
			}
			set { _mesh = value; if ((object)value != null && (object)value.owner == null) value.owner = this; }
		}
		public Mesh sharedMesh { get => _mesh; set => _mesh = value; }
	}

	public class Mesh : Object {
		internal MeshFilter owner;
		Vector3[] _vertices = new Vector3[0];
		int[] _triangles = new int[0];
		Color[] _colors = new Color[0];

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
		public int vertexCount => _vertices.Length;
		public Vector3[] vertices {
			get => Copy(_vertices);
			set {
				foreach (int i in _triangles) if (i >= (value?.Length ?? 0)) { Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array."); return; }
				_vertices = Copy(value);
				if (_colors.Length > 0) Array.Resize(ref _colors, _vertices.Length);
			}
		}
		public int[] triangles {
			get => Copy(_triangles);
			set {
				foreach (int i in value ?? _triangles) if (i < 0 || i >= _vertices.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + value.Length + ", VertexCount: " + _vertices.Length); return; }
				_triangles = Copy(value);
			}
		}
		bool Fits(Array a, string what) {
			if (a == null || a.Length == 0 || a.Length == _vertices.Length) return true;
			Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
			return false;
		}
		public Color[] colors { get => Copy(_colors); set { if (Fits(value, "colors")) _colors = Copy(value); } }
		public void Clear() { _vertices = new Vector3[0]; _triangles = new int[0]; _colors = new Color[0]; }
	}
}
