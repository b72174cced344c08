// Part of the engine stand-in: Renderer, SpriteRenderer, Material, Shader, Sprite and TextMesh; they keep their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> propertyIDs = new Dictionary<string, int>();

		internal Shader()
		{
		}

		// Unity's Geometry queue; nothing here reads shader source.
		public int renderQueue
		{
			get { return 2000; }
		}

		// A placeholder named after the shader asked for; the same name gives the same shader.
		public static Shader Find(string name)
		{
			Shader shader;
			if (!shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				shaders[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!propertyIDs.TryGetValue(name, out id))
			{
				id = propertyIDs.Count + 1;
				propertyIDs[name] = id;
			}
			return id;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		int queue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
			color = Color.white;
			name = shader == null ? "" : shader.name;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			queue = source.queue;
			floats = new Dictionary<int, float>(source.floats);
			name = source.name;
		}

		public Shader shader { get; set; }

		public Color color { get; set; }

		public Texture mainTexture { get; set; }

		// Follows the shader's queue until set.
		public int renderQueue
		{
			get { return queue >= 0 || shader == null ? queue : shader.renderQueue; }
			set { queue = value; }
		}

		public void SetFloat(int nameID, float value)
		{
			floats[nameID] = value;
		}
	}

	public class Renderer : Component
	{
		Material rendererMaterial;

		public bool enabled { get; set; } = true;

		// One material per renderer, made on first use and shared by material and sharedMaterial.
		public Material material
		{
			get { return sharedMaterial; }
			set { rendererMaterial = value; }
		}

		public Material sharedMaterial
		{
			get
			{
				if (rendererMaterial == null)
				{
					rendererMaterial = new Material(Shader.Find("Default"));
				}
				return rendererMaterial;
			}
			set { rendererMaterial = value; }
		}

		// A copied object gets its own copy of the material, so tinting one leaves the other as it was.
		internal override void OnCloned()
		{
			base.OnCloned();
			if (rendererMaterial != null)
			{
				rendererMaterial = new Material(rendererMaterial);
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		public Color color { get; set; } = Color.white;
	}

	public class Sprite : Object
	{
		internal Sprite()
		{
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
		{
			Sprite sprite = new Sprite();
			sprite.name = texture == null ? "" : texture.name;
			return sprite;
		}
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";

		public Color color { get; set; } = Color.white;
	}
}
