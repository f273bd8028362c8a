// Stand-in for NGUI's tweens. While enabled, each frame moves tweenFactor on by deltaTime/duration
// and applies it; at 1 the tween disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public class UITweener : MonoBehaviour {
	public float duration = 1f;
	public float tweenFactor = 0f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public void PlayForward () {
		enabled = true;
	}

	public void ResetToBeginning () {
		tweenFactor = 0f;
		Sample(0f);
	}

	protected virtual void Sample (float fFactor) {
	}

	private void Update () {
		tweenFactor = System.Math.Min(1f, tweenFactor + Time.deltaTime / duration);
		Sample(tweenFactor);
		if (tweenFactor >= 1f) {
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}
}

/// <summary>
/// Fades the object's widget.
/// </summary>
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void Sample (float fFactor) {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) {
			widget.alpha = from + (to - from) * fFactor;
		}
	}
}

/// <summary>
/// Moves the object's localPosition.
/// </summary>
public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float fFactor) {
		transform.localPosition = from + (to - from) * fFactor;
	}
}
