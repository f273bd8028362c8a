// Stand-in for Unity's behaviours, frames and scene loading. Awake runs as a component is added;
// Start once, before the first Update of a behaviour whose object is active; Update every frame; a
// coroutine runs to its first yield when started, then one step a frame while its object is active.
// The calls marked host-side are not Unity's: the console host uses them to play Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
	internal bool m_bStarted = false;

	public void StartCoroutine (IEnumerator routine) {
		if (routine.MoveNext()) {
			Application.s_Coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
		}
	}

	/// <summary>
	/// Calls the method of that name, of any access, taking as many arguments as given.
	/// </summary>
	internal object Call (string szMethod, object[] args) {
		for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (method.Name == szMethod && method.GetParameters().Length == args.Length) {
					try {
						return method.Invoke(this, args);
					} catch (TargetInvocationException e) {
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
		}
		return null;
	}
}

public enum SendMessageOptions {
	RequireReceiver,
	DontRequireReceiver
}

public static class Application {
	internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> s_Coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
	private static Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
	private static string s_LevelToLoad = null;

	public static string loadedLevelName { get; private set; }

	/// <summary>
	/// Takes effect at the next frame.
	/// </summary>
	public static void LoadLevel (string name) {
		s_LevelToLoad = name;
	}

	/// <summary>
	/// Host-side: the builder that makes the scene of that name.
	/// </summary>
	public static void RegisterScene (string name, Action builder) {
		s_Builders[name] = builder;
	}

	/// <summary>
	/// Host-side: one frame. A scene load asked for goes first: the old scene's objects go and the
	/// registered builder makes the new scene.
	/// </summary>
	public static void RunFrame () {
		if (s_LevelToLoad != null) {
			GameObject.s_Scene.Clear();
			s_Coroutines.Clear();
			loadedLevelName = s_LevelToLoad;
			s_LevelToLoad = null;
			Console.WriteLine("scene " + loadedLevelName);
			s_Builders[loadedLevelName]();
		}
		List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>(s_Coroutines);
		List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		foreach (GameObject go in GameObject.s_Scene) {
			go.Collect(behaviours, false);
		}
		foreach (MonoBehaviour behaviour in behaviours) {
			if (!behaviour.m_bStarted && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
				behaviour.m_bStarted = true;
				IEnumerator routine = behaviour.Call("Start", new object[0]) as IEnumerator;
				if (routine != null) {
					behaviour.StartCoroutine(routine);
				}
			}
		}
		foreach (MonoBehaviour behaviour in behaviours) {
			if (behaviour.m_bStarted && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
				behaviour.Call("Update", new object[0]);
			}
		}
		foreach (KeyValuePair<MonoBehaviour, IEnumerator> coroutine in coroutines) {
			if (coroutine.Key.gameObject.activeInHierarchy && s_Coroutines.Contains(coroutine) && !coroutine.Value.MoveNext()) {
				s_Coroutines.Remove(coroutine);
			}
		}
		Input.s_Keys.Clear();
	}
}

public static class Input {
	internal static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

	public static bool GetKeyDown (KeyCode key) {
		return s_Keys.Contains(key);
	}

	/// <summary>
	/// Host-side: the key is down during the next frame.
	/// </summary>
	public static void PressKey (KeyCode key) {
		s_Keys.Add(key);
	}
}

public enum KeyCode {
	Escape
}

public static class Time {
	/// <summary>
	/// One frame is 1/30 s.
	/// </summary>
	public static float deltaTime {
		get {return 1f / 30;}
	}
}
}
