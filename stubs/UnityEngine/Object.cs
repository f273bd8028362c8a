// Stand-in for Unity's Object, GameObject, Component and Transform: only the members the game's
// scripts call. The current scene is a plain list of its objects.
using System.Collections.Generic;

namespace UnityEngine {
public class Object {
	public virtual string name { get; set; }

	/// <summary>
	/// A deep copy of a GameObject, with its children and components, put in the current scene.
	/// </summary>
	public static Object Instantiate (Object original) {
		return ((GameObject)original).Clone(null);
	}

	/// <summary>
	/// The components of type T on the objects of the current scene, in scene order; inactive
	/// objects only when asked.
	/// </summary>
	public static T[] FindObjectsOfType<T> (bool includeInactive = false) where T : Object {
		List<T> found = new List<T>();
		foreach (GameObject go in GameObject.s_Scene) {
			if (includeInactive || go.activeInHierarchy) {
				go.Collect(found, false);
			}
		}
		return found.ToArray();
	}
}

public class GameObject : Object {
	internal static List<GameObject> s_Scene = new List<GameObject>();
	internal readonly List<Component> m_Components = new List<Component>();
	protected bool m_bActive = true;
	public int layer;

	public GameObject (string name) : this(name, true) {
	}

	internal GameObject (string name, bool bInScene) {
		this.name = name;
		Attach(new Transform());
		if (bInScene) {
			s_Scene.Add(this);
		}
	}

	public Transform transform {
		get {return (Transform)m_Components[0];}
	}

	public bool activeSelf {
		get {return m_bActive;}
	}

	public bool activeInHierarchy {
		get {return m_bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);}
	}

	public void SetActive (bool bActive) {
		m_bActive = bActive;
	}

	/// <summary>
	/// Active objects of the current scene only.
	/// </summary>
	public static GameObject Find (string name) {
		foreach (GameObject go in s_Scene) {
			if (go.name == name && go.activeInHierarchy) {
				return go;
			}
		}
		return null;
	}

	/// <summary>
	/// Awake runs as the component is added.
	/// </summary>
	public T AddComponent<T> () where T : Component, new() {
		T component = new T();
		Attach(component);
		MonoBehaviour behaviour = component as MonoBehaviour;
		if (behaviour != null) {
			behaviour.Call("Awake", new object[0]);
		}
		return component;
	}

	public T GetComponent<T> () {
		foreach (Component component in m_Components) {
			if (component is T) {
				return (T)(object)component;
			}
		}
		return default(T);
	}

	public T GetComponentInChildren<T> () {
		T[] components = GetComponentsInChildren<T>();
		return components.Length == 0 ? default(T) : components[0];
	}

	public T[] GetComponentsInChildren<T> () {
		List<T> found = new List<T>();
		Collect(found, true);
		return found.ToArray();
	}

	internal void Collect<T> (List<T> found, bool bChildren) {
		foreach (Component component in m_Components) {
			if (component is T) {
				found.Add((T)(object)component);
			}
		}
		if (bChildren) {
			foreach (Transform child in transform.m_Children) {
				child.gameObject.Collect(found, true);
			}
		}
	}

	/// <summary>
	/// Calls the method of that name, of any access, on each of the object's behaviours.
	/// </summary>
	public void SendMessage (string methodName, object value, SendMessageOptions options) {
		foreach (Component component in m_Components.ToArray()) {
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null) {
				behaviour.Call(methodName, value == null ? new object[0] : new object[] {value});
			}
		}
	}

	public void SendMessage (string methodName, SendMessageOptions options) {
		SendMessage(methodName, null, options);
	}

	internal void Attach (Component component) {
		component.m_GameObject = this;
		m_Components.Add(component);
	}

	internal GameObject Clone (Transform parent) {
		GameObject copy = new GameObject(name);
		copy.layer = layer;
		copy.m_bActive = m_bActive;
		copy.transform.parent = parent;
		copy.transform.localPosition = transform.localPosition;
		copy.transform.localScale = transform.localScale;
		for (int i = 1; i < m_Components.Count; i++) {
			copy.Attach(m_Components[i].Copy());
		}
		foreach (Transform child in transform.m_Children) {
			child.gameObject.Clone(copy.transform);
		}
		return copy;
	}
}

public class Component : Object {
	internal GameObject m_GameObject;

	public GameObject gameObject {
		get {return m_GameObject;}
	}

	public Transform transform {
		get {return m_GameObject.transform;}
	}

	public override string name {
		get {return m_GameObject.name;}
		set {m_GameObject.name = value;}
	}

	public T GetComponent<T> () {
		return m_GameObject.GetComponent<T>();
	}

	public T[] GetComponentsInChildren<T> () {
		return m_GameObject.GetComponentsInChildren<T>();
	}

	internal Component Copy () {
		return (Component)MemberwiseClone();
	}
}

/// <summary>
/// Position only: no rotation, and a parent's scale does not scale its children's positions.
/// </summary>
public class Transform : Component {
	internal readonly List<Transform> m_Children = new List<Transform>();
	protected Transform m_Parent;
	public Vector3 localPosition = Vector3.zero;
	public Vector3 localScale = Vector3.one;

	public Transform parent {
		get {return m_Parent;}
		set {
			if (m_Parent != null) {
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = value;
			if (m_Parent != null) {
				m_Parent.m_Children.Add(this);
			}
		}
	}

	public Vector3 position {
		get {return m_Parent == null ? localPosition : m_Parent.position + localPosition;}
		set {localPosition = m_Parent == null ? value : value - m_Parent.position;}
	}

	public int childCount {
		get {return m_Children.Count;}
	}

	public Transform GetChild (int index) {
		return m_Children[index];
	}

	public Transform Find (string name) {
		foreach (Transform child in m_Children) {
			if (child.name == name) {
				return child;
			}
		}
		return null;
	}
}
}
