using System;
using Stubs.Servers;

namespace Host
{
	/// <summary>
	/// The server stand-ins on this machine, and the GAME_HOSTS setting that points the game's
	/// server names at them.
	/// </summary>
	public static class Servers
	{
		public const int gamePort = 13012;
		public const int accountPort = 8090;
		public static GameServer game;
		public static AccountServer account;

		public static void start()
		{
			if (game != null)
				return;
			if (Environment.GetEnvironmentVariable("GAME_HOSTS") == null)
				Environment.SetEnvironmentVariable("GAME_HOSTS", "gateway.example=127.0.0.1;login.example-game.example=127.0.0.1:8090;updates.example=127.0.0.1:8090");
			account = new AccountServer();
			game = new GameServer("本地一服");
			LoginRoutes.register(game, account);
			SceneRoutes.register(game);
			FightRoutes.register(game);
			SkillRoutes.register(game);
			SocialRoutes.register(game);
			BagRoutes.register(game);
			TradeRoutes.register(game);
			game.start(gamePort);
			account.start(accountPort);
		}

		/// <summary>
		/// The game server asks each account for an activation code before its first role, and
		/// says which codes it holds.
		/// </summary>
		public static void askForActivation()
		{
			LoginRoutes routes = LoginRoutes.of(game);
			routes.requireActivation = true;
			Console.WriteLine("[server] activation codes: " + string.Join(", ", routes.activateCodes));
		}

		public static void stop()
		{
			if (game != null)
				game.stop();
			if (account != null)
				account.stop();
			game = null;
			account = null;
		}
	}
}
