// Stand-in for the Unity engine's built-in components and assets, with only the members that the
// game's scripts call. Art is a blank placeholder: a sprite, controller or sound is only a name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// A GUI element stands at its object's viewport position (0..1 across the screen) moved by its
	/// pixelInset.
	/// </summary>
	public class GUIElement : Behaviour {
		public Rect GetScreenRect() {
			Rect inset = this is GUITexture ? ((GUITexture)this).pixelInset : new Rect();
			Vector3 position = transform.position;
			return new Rect(position.x * Screen.width + inset.x, position.y * Screen.height + inset.y, inset.width, inset.height);
		}

		public bool HitTest(Vector3 screenPosition) {
			return enabled && gameObject.activeInHierarchy && GetScreenRect().Contains(screenPosition);
		}
	}

	public class GUIText : GUIElement {
		public string text = string.Empty;
		public Color color = new Color(1, 1, 1, 1);
		public int fontSize;
		public Vector2 pixelOffset;
	}

	public class GUITexture : GUIElement {
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public class RuntimeAnimatorController : Object {
	}

	public class Sprite : Object {
	}

	public class TextAsset : Object {
		public TextAsset(string text) {
			this.text = text;
		}

		public string text { get; private set; }
	}

	/// <summary>
	/// Keeps the integer parameters that the scripts set; a new controller starts with none.
	/// </summary>
	public class Animator : Behaviour {
		private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		private Dictionary<int, int> parameters = new Dictionary<int, int>();
		private RuntimeAnimatorController controller;

		public RuntimeAnimatorController runtimeAnimatorController {
			get { return controller; }
			set {
				controller = value;
				parameters = new Dictionary<int, int>();
			}
		}

		public static int StringToHash(string name) {
			int hash = 17;
			foreach(char c in name) {
				hash = hash * 31 + c;
			}
			names[hash] = name;
			return hash;
		}

		/// <summary>
		/// For the host: the integer parameters set, by name, in the order first set.
		/// </summary>
		public IEnumerable<KeyValuePair<string, int>> integers {
			get { return parameters.Select(parameter => new KeyValuePair<string, int>(names[parameter.Key], parameter.Value)); }
		}

		/// <summary>
		/// A clone keeps its own parameters.
		/// </summary>
		internal override Object copy() {
			Animator clone = (Animator)base.copy();
			clone.parameters = new Dictionary<int, int>(parameters);
			return clone;
		}

		public void SetInteger(int id, int value) {
			parameters[id] = value;
		}

		public int GetInteger(int id) {
			int value;
			parameters.TryGetValue(id, out value);
			return value;
		}
	}

	/// <summary>
	/// Only velocities; the engine pulls a moving body down and stops it on a contact.
	/// </summary>
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D {
	}

	public class Collision2D {
		internal Collision2D(Collider2D collider) {
			this.collider = collider;
		}

		public Collider2D collider { get; private set; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public bool isVisible { get; internal set; }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	/// <summary>
	/// Prints what it plays; a sound plays until it is stopped or paused.
	/// </summary>
	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }

		public void Play() {
			Console.WriteLine("play " + name);
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void Pause() {
			isPlaying = false;
		}
	}
}
