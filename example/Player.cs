using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: a console host that plays Unity's part. It loads the main scene, then reads one
/// command a line from standard input, each followed by one frame, and prints what the screen
/// shows. Scene loads and sounds are printed as they happen.
/// </summary>
public static class Player {
	public static void Main (string[] args) {
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--platform") {
				Common.Globe.s_CurrentPlatform = (Common.Globe.Platform)Enum.Parse(typeof(Common.Globe.Platform), args[i + 1], true);
			} else if (args[i] == "--prefs") {
				PlayerPrefs.path = args[i + 1];
			}
		}
		Scenes.Register();
		Load(Common.Globe.s_MainSence);
		string szLine;
		while ((szLine = Console.ReadLine()) != null && szLine.Trim() != "quit") {
			try {
				Command(szLine);
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
		// Unity saves the prefs on quit.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Loads the scene and runs its first frame.
	/// </summary>
	public static void Load (string szSence) {
		Application.LoadLevel(szSence);
		Application.RunFrame();
	}

	/// <summary>
	/// click NAME, slide NAME VALUE, key escape, frames N, show.
	/// </summary>
	public static void Command (string szLine) {
		string[] words = szLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? "" : words[0]) {
		case "":
			return;
		case "click":
			GameObject go = GameObject.Find(words[1]);
			if (go == null) {
				Console.WriteLine(words[1] + " is not on the screen");
			} else {
				UICamera.Tap(go);
			}
			break;
		case "slide":
			GameObject.Find(words[1]).GetComponent<UISlider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
			break;
		case "key":
			Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			break;
		case "frames":
			for (int i = 1; i < int.Parse(words[1]); i++) {
				Application.RunFrame();
			}
			break;
		case "show":
			foreach (string szShown in Show()) {
				Console.WriteLine(szShown);
			}
			break;
		default:
			Console.WriteLine("commands: click NAME, slide NAME VALUE, key escape, frames N, show, quit");
			return;
		}
		Application.RunFrame();
	}

	/// <summary>
	/// One line per visible widget: its name (after its parent's where the name is not unique),
	/// then its text, sprite, fill or texture, and "disabled" on a disabled button. Sliders give
	/// their value, and sprites drawn in the world their position and alpha.
	/// </summary>
	public static List<string> Show () {
		Dictionary<string, int> names = new Dictionary<string, int>();
		foreach (Transform trans in UnityEngine.Object.FindObjectsOfType<Transform>(true)) {
			names[trans.name] = names.ContainsKey(trans.name) ? names[trans.name] + 1 : 1;
		}
		List<string> lines = new List<string>();
		foreach (Component component in UnityEngine.Object.FindObjectsOfType<Component>()) {
			GameObject go = component.gameObject;
			string szShown = null;
			if (component is UILabel && ((UILabel)component).text != "") {
				szShown = " \"" + ((UILabel)component).text + "\"";
			} else if (component is UISprite) {
				UISprite sprite = (UISprite)component;
				szShown = (sprite.spriteName == "" ? "" : " sprite " + sprite.spriteName)
					+ (sprite.fillAmount < 1 ? " fill " + sprite.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : "");
			} else if (component is UITexture) {
				Texture texture = ((UITexture)component).mainTexture;
				szShown = " texture " + (texture == null ? "none" : texture.name);
			} else if (component is UISlider) {
				szShown = " value " + ((UISlider)component).value.ToString(CultureInfo.InvariantCulture);
			} else if (component is SpriteRenderer) {
				szShown = string.Format(CultureInfo.InvariantCulture, " at x {0:0.##} alpha {1:0.##}", go.transform.position.x, ((SpriteRenderer)component).color.a);
			}
			if (szShown == null || Alpha(go) <= 0) {
				continue;
			}
			UIButton button = go.GetComponent<UIButton>();
			string szName = names[go.name] > 1 && go.transform.parent != null ? go.transform.parent.name + "/" + go.name : go.name;
			lines.Add(szName + szShown + (button != null && !button.isEnabled ? " disabled" : ""));
		}
		return lines;
	}

	/// <summary>
	/// NGUI draws a widget at its alpha times its parent widgets' and panels' alpha.
	/// </summary>
	private static float Alpha (GameObject go) {
		float fAlpha = 1f;
		for (Transform trans = go.transform; trans != null; trans = trans.parent) {
			UIWidget widget = trans.GetComponent<UIWidget>();
			UIPanel panel = trans.GetComponent<UIPanel>();
			fAlpha *= (widget != null ? widget.alpha : 1f) * (panel != null ? panel.alpha : 1f);
		}
		return fAlpha;
	}
}
