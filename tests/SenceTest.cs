using System;
using System.Collections.Generic;
using System.IO;
using Common;
using PlatformServices;
using UnityEngine;
using Xunit;

// The scenes share static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from fresh PlayerPrefs and player data, drives the host's scenes with its
/// commands and reads the screen, the player data and what was printed.
/// </summary>
public abstract class SenceTest : IDisposable {
	private readonly TextWriter m_ConsoleOut = Console.Out;
	protected readonly StringWriter m_Output = new StringWriter();

	protected SenceTest () {
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "menu-sence-tests.txt");
		PlayerPrefs.DeleteAll();
		PlayerData.instance.LoadData();
		Globe.s_CurrentPlatform = Globe.Platform.Unknown;
		Globe.s_nUnfulfilledCoin = 0;
		GameService.signedIn = false;
		GameService.reportedCodes.Clear();
		Store.paid = false;
		Store.restoredCoin = 0;
		Scenes.Register();
		Console.SetOut(m_Output);
	}

	public void Dispose () {
		Console.SetOut(m_ConsoleOut);
	}

	protected static PlayerData player {
		get {return PlayerData.instance;}
	}

	protected static void Do (params string[] commands) {
		foreach (string szCommand in commands) {
			Player.Command(szCommand);
		}
	}

	protected static List<string> Screen () {
		return Player.Show();
	}

	/// <summary>
	/// Fails unless each line is on the screen.
	/// </summary>
	protected static void Shown (params string[] lines) {
		Assert.Subset(new HashSet<string>(Screen()), new HashSet<string>(lines));
	}

	/// <summary>
	/// The sounds printed since the last call.
	/// </summary>
	protected List<string> Sounds () {
		List<string> sounds = new List<string>();
		foreach (string szLine in m_Output.ToString().Split('\n')) {
			if (szLine.StartsWith("sound Z-Sound/")) {
				sounds.Add(szLine.Substring("sound Z-Sound/".Length));
			}
		}
		m_Output.GetStringBuilder().Clear();
		return sounds;
	}

	/// <summary>
	/// The data as saved in PlayerPrefs.
	/// </summary>
	protected static PlayerData Saved () {
		PlayerData.instance.LoadData();
		return PlayerData.instance;
	}

	protected static void Unlock (int nHeroes) {
		for (int i = 0; i < nHeroes; i++) {
			player.hunterData[i].block = 0;
		}
	}

	/// <summary>
	/// Starts a run with the first hero from the main scene and lets the prepare scene load; its sounds
	/// are dropped.
	/// </summary>
	protected void StartRun (int nCoin, int nHeroes) {
		player.coin = nCoin;
		Unlock(nHeroes);
		Player.Load(Globe.s_MainSence);
		Do("click PlayButton", "frames 1");
		Sounds();
	}
}
