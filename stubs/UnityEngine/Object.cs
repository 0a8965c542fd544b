// Stand-in for the Unity engine (4.x API), not the engine itself: objects, components and the
// transform hierarchy, with only the members that the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		private string objectName = string.Empty;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Clones a game object with its children and components, and wakes the clone.
		/// </summary>
		public static Object Instantiate(Object original) {
			return Engine.instantiate((GameObject)original);
		}

		internal virtual Object copy() {
			return (Object)MemberwiseClone();
		}
	}

	public class Component : Object {
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public GUIText guiText { get { return owner.guiText; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public Rigidbody2D rigidbody2D { get { return owner.rigidbody2D; } }

		public T GetComponent<T>() where T : Component {
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component {
			return owner.GetComponentInChildren<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		/// <summary>
		/// Calls the named method of this script after that many seconds of game time.
		/// </summary>
		public void Invoke(string methodName, float time) {
			Engine.Later(time, () => Engine.call(this, methodName, null));
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool inScene = true;

		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		/// <summary>
		/// An object that becomes active gets Awake for the scripts that had none yet.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
			Engine.wake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.owner = this;
			components.Add(component);
			Engine.wake(this);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach(Component component in components) {
				if(component is T) {
					return (T)component;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component {
			T found = GetComponent<T>();
			for(int i = 0; found == null && i < transform.childCount; i++) {
				found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		/// <summary>
		/// A path such as "GUI/Dialogs/LevelWonDialog" starts at a root; a plain name matches any
		/// object. Only active objects are found.
		/// </summary>
		public static GameObject Find(string name) {
			string[] parts = name.Split('/');
			foreach(GameObject go in Engine.objects) {
				if(go.activeInHierarchy && go.name == parts[parts.Length - 1] && (parts.Length == 1 || go.hasPath(parts))) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			foreach(GameObject go in Engine.objects) {
				if(go.activeInHierarchy && go.tag == tag) {
					return go;
				}
			}
			return null;
		}

		private bool hasPath(string[] parts) {
			Transform t = transform;
			for(int i = parts.Length - 1; i >= 0; i--) {
				if(t == null || t.name != parts[i]) {
					return false;
				}
				t = t.parent;
			}
			return t == null;
		}
	}

	/// <summary>
	/// World positions add up the local positions of the parents; their rotation and scale are
	/// left out.
	/// </summary>
	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return parentTransform; }
			set {
				if(parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if(value != null) {
					value.children.Add(this);
				}
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		public void Translate(Vector3 translation) {
			localPosition += localRotation * translation;
		}

		/// <summary>
		/// angle in degrees.
		/// </summary>
		public void Rotate(Vector3 axis, float angle) {
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}

		/// <summary>
		/// angle in radians, as the 4.x overload takes it.
		/// </summary>
		public void RotateAround(Vector3 axis, float angle) {
			localRotation = Quaternion.AngleAxis(angle * 57.29578f, axis) * localRotation;
		}
	}
}
