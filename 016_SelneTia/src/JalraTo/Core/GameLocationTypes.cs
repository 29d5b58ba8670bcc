namespace SelneTia.JalraTo.Core
{
	/// <summary>
	/// Where the player is; a LocationMask picks any of them.
	/// </summary>
	public enum GameLocationTypes
	{
		Lobby,
		Game
	}
}
