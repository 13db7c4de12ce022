// Stand-in for the Unity engine's rendering types. They keep their values; no pixel is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] sharedMaterials { get; set; } = new Material[0];
		public int lightmapIndex { get; set; } = -1;
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }

		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get<float>(propertyName); }
		public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
		public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
		public Color GetColor(string propertyName) { return Get<Color>(propertyName); }

		T Get<T>(string propertyName)
		{
			object value;
			return properties.TryGetValue(propertyName, out value) ? (T)value : default(T);
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		internal Shader()
		{
		}

		public static int globalMaximumLOD { get; set; }

		/// <summary>
		/// The one shader of that name.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader))
			{
				// Any name gets a shader in this stub, made on first request and shared after
				// that. Unity's Shader.Find gives null for a shader it does not have.
				shaders[name] = shader = new Shader { name = name };
			}
			return shader;
		}
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public enum TextureFormat
	{
		DXT1,
		PVRTC_RGB4
	}

	public class Texture2D : Texture
	{
		Texture2D()
		{
		}

		/// <summary>
		/// Format and mipmap are ignored and no pixels are held, unlike Unity, which creates the
		/// texture in that format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Light : Behaviour
	{
	}

	public class LensFlare : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		Matrix4x4? projection;

		public float fieldOfView { get; set; } = 60;

		public Matrix4x4 projectionMatrix
		{
			get { return projection ?? new Matrix4x4 { fieldOfView = fieldOfView }; }
			set { projection = value; }
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds
		{
			get { return new Bounds { center = transform.position }; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = new Vector3(1, 1, 1);

		public override Bounds bounds
		{
			get { return new Bounds { center = transform.position, size = Vector3.Scale(size, transform.localScale) }; }
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		/// <summary>
		/// This stub draws nothing, whereas Unity draws the cube in the Scene view.
		/// </summary>
		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static Material skybox { get; set; }
	}

	public static class QualitySettings
	{
		static int level;

		public static void SetQualityLevel(int index)
		{
			level = index;
		}

		public static int GetQualityLevel()
		{
			return level;
		}
	}
}
