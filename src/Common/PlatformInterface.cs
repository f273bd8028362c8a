using PlatformServices;

namespace Common {
/// <summary>
/// The game service and in-app store of the platform the game runs on.
/// </summary>
public static class PlatformInterface {
	/// <summary>
	/// False when the player is not signed in to the game service.
	/// </summary>
	public static bool ShowGameCenter () {
		return GameService.ShowAchievements();
	}

	public static bool ReportAchievement (string szCode) {
		return GameService.ReportAchievement(szCode);
	}

	/// <summary>
	/// Restored coins are credited at the character page's next Show.
	/// </summary>
	public static void Restore () {
		Globe.s_nUnfulfilledCoin += Store.Restore();
	}

	/// <summary>
	/// 0 when paid.
	/// </summary>
	public static int Pay (int nCoin) {
		return Store.Pay(nCoin);
	}
}
}
