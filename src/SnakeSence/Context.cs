namespace SnakeSence {
public class Context {
	/// <summary>
	/// Aura prefabs, by aura type - 1.
	/// </summary>
	public static string[] s_PlayerAuraPrefabFile = {
		"Z-Prefabs/aura/Aura1",
		"Z-Prefabs/aura/Aura2",
		"Z-Prefabs/aura/Aura3",
		"Z-Prefabs/aura/Aura4"
	};

	/// <summary>
	/// Background numbers, shown as Z-Texture/BG_PIC{n} by mission.
	/// </summary>
	public static int[] s_SpaceIdentity = {1, 2, 3};
}
}
