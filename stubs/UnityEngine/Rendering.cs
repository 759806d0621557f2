// Stand-in for the Unity engine (UnityEngine): materials, renderers, textures, sprites, particles, cameras, text meshes. Plain replacement, not Unity's code; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		/// <summary>
		/// Unity's Material has no constructor taking a color; this one only sets "_Color".
		/// </summary>
		public Material (Color color) { this.color = color; }

		public Material (Material source) {
			name = source.name;
			CopyPropertiesFromMaterial (source);
		}

		public Color color { get { return GetColor ("_Color"); } set { SetColor ("_Color", value); } }

		public Color GetColor (string name) {
			Color c;
			return colors.TryGetValue (name, out c) ? c : default(Color);
		}

		public void SetColor (string name, Color value) { colors[name] = value; }

		public void CopyPropertiesFromMaterial (Material mat) { colors = new Dictionary<string, Color> (mat.colors); }

		public void Lerp (Material start, Material end, float t) {
			Dictionary<string, Color> mixed = new Dictionary<string, Color> (start.colors);
			foreach (string key in end.colors.Keys)
				mixed[key] = Color.Lerp (start.GetColor (key), end.GetColor (key), t);
			colors = mixed;
		}
	}

	public class Texture : Object {
		public Texture (string name) { this.name = name; }
	}

	public class Sprite : Object {
		public Sprite (string name) { this.name = name; }
	}

	public class Renderer : Component {
		public Material sharedMaterial;
		[System.NonSerialized] Material own;

		public Material material {
			get {
				if (sharedMaterial != null && own != sharedMaterial)
					own = sharedMaterial = new Material (sharedMaterial);
				return sharedMaterial;
			}
			set { own = sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component {
		public float emissionRate = 10f;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}
}
