// Stand-in for the phone platform's services: the game service (Game Center, Google Play games,
// OpenXLive) and the in-app store. Not signed in, every purchase answers unpaid and a restore gives
// back no coins, unless a test's own call sets otherwise. The game service keeps the achievement
// codes reported to it.
using System.Collections.Generic;

namespace PlatformServices {
public static class GameService {
	/// <summary>
	/// Set by a test only.
	/// </summary>
	public static bool signedIn = false;
	public static readonly List<string> reportedCodes = new List<string>();

	/// <summary>
	/// False when not signed in.
	/// </summary>
	public static bool ShowAchievements () {
		return signedIn;
	}

	public static bool ReportAchievement (string code) {
		if (signedIn) {
			reportedCodes.Add(code);
		}
		return signedIn;
	}
}

public static class Store {
	/// <summary>
	/// Set by a test only.
	/// </summary>
	public static bool paid = false;
	public static int restoredCoin = 0;

	/// <summary>
	/// 0 when paid.
	/// </summary>
	public static int Pay (int nCoin) {
		return paid ? 0 : 1;
	}

	public static int Restore () {
		return restoredCoin;
	}
}
}
