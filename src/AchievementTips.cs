using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the names of newly reached achievements one after another, each faded out by the
/// object's TweenAlpha.
/// </summary>
public class AchievementTips : MonoBehaviour {
	protected Queue<int> m_NewAchievements = new Queue<int>();
	protected bool m_bRunning = false;

	public void AddNewAchievement (int nIdentity) {
		m_NewAchievements.Enqueue(nIdentity);
	}

	private void Update () {
		TweenAlpha ta = GetComponent<TweenAlpha>();
		if (!m_bRunning || ta.enabled || m_NewAchievements.Count == 0) {
			return;
		}
		GetComponent<UILabel>().text = Common.Globe.g_AchievementInformation[m_NewAchievements.Dequeue()][0];
		ta.tweenFactor = 0;
		ta.PlayForward();
	}

	public bool isRunning {
		get {return m_bRunning;}
		set {m_bRunning = value;}
	}
}
