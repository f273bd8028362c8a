// Stand-in for Unity's assets and the components that draw or play them. There is no renderer and
// no audio device: all art is a blank placeholder, and a sound played is printed as "sound NAME".
using System;

namespace UnityEngine {
public class Texture : Object {
}

public class AudioClip : Object {
}

public class AudioSource : Behaviour {
	public float volume = 1f;

	public void PlayOneShot (AudioClip clip, float volumeScale) {
		Console.WriteLine("sound " + clip.name);
	}
}

/// <summary>
/// No animation runs here.
/// </summary>
public class Animator : Behaviour {
	public void Play (string stateName) {
	}
}

public class SpriteRenderer : Component {
	public Color color = new Color(1, 1, 1, 1);
}

public static class Resources {
	/// <summary>
	/// A GameObject, kept out of the scene, named after the path's last part with a SpriteRenderer
	/// and an Animator; any other asset is named after the path.
	/// </summary>
	public static Object Load (string path, Type systemTypeInstance) {
		if (systemTypeInstance == typeof(GameObject)) {
			GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false);
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<Animator>();
			return go;
		}
		Object asset = (Object)Activator.CreateInstance(systemTypeInstance);
		asset.name = path;
		return asset;
	}
}
}
