/*
 * Loads assets from Unity's Resources folder through one shared static instance.
 */
using UnityEngine;

namespace Common {
public class RezManager {
	public static RezManager instance = new RezManager();

	public Object LoadResource (string szPath, System.Type type) {
		return Resources.Load(szPath, type);
	}
}
}
