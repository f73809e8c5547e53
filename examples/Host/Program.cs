using System;
using UnityEngine;

namespace Host
{
	/// <summary>Starts the game server's stand-in, runs the game and reads one command a line from standard input until quit.</summary>
	public static class Program
	{
		public static void Main()
		{
			using (GameServer.Server server = new GameServer.Server().Start())
			using (Session session = new Session(server))
			{
				string line;
				while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
				{
					try { Console.Write(session.Run(line)); }
					catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
				}
			}
		}
	}
}
