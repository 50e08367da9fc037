public static class NetworkSettings {
	/// <summary>
	/// The game server's address; the start may point it elsewhere.
	/// </summary>
	public static string server = "http://localhost:8080/";

	public static string LoadEnemyBattleDeck { get { return server + "fight/loadenemybattledeck"; } }
}
