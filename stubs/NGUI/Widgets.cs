// Stand-in for NGUI's widgets, panel, button, slider, event delegates and listener: only the members
// the game's scripts call. Nothing is drawn; the console host prints the visible widgets.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public float alpha = 1f;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
}

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
}

public class UISlider : MonoBehaviour {
	public List<EventDelegate> onChange = new List<EventDelegate>();
	protected float m_fValue = 1f;

	/// <summary>
	/// A change runs onChange.
	/// </summary>
	public float value {
		get {return m_fValue;}
		set {
			if (m_fValue != value) {
				m_fValue = value;
				EventDelegate.Execute(onChange);
			}
		}
	}
}

public class EventDelegate {
	public delegate void Callback();

	protected Callback m_Callback;

	public EventDelegate (Callback call) {
		m_Callback = call;
	}

	public static EventDelegate Add (List<EventDelegate> list, Callback callback) {
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Execute (List<EventDelegate> list) {
		foreach (EventDelegate del in list.ToArray()) {
			del.m_Callback();
		}
	}
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get (GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}

	private void OnClick () {
		if (onClick != null) {
			onClick(gameObject);
		}
	}
}

/// <summary>
/// NGUI's UICamera turns a touch into OnClick on the object touched. Host-side: Tap is that touch;
/// a tap on a disabled button does nothing.
/// </summary>
public static class UICamera {
	public static void Tap (GameObject go) {
		UIButton button = go.GetComponent<UIButton>();
		if (button == null || button.isEnabled) {
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
