namespace CommonRescource {
/// <summary>
/// Each aura's rows in Common.Globe.g_AuraData.
/// </summary>
public enum Context {
	Info,
	Level0,
	Level1,
	Level2,
	Level3,
	Level4,
	TotalStat
}
}
