// The start: builds the fight scene, presses Fight, then turns each typed line into a click and
// prints the screen after it.
using System;
using System.IO;

public static class Program {
	public static void Main(string[] args) {
		if (args.Length < 2) {
			Console.WriteLine("usage: <deck file> <user id> [server address]");
			return;
		}
		if (args.Length > 2) { NetworkSettings.server = args[2]; }
		FightScene scene = new FightScene(File.ReadAllText(args[0]), args[1]);
		scene.click("f");
		Console.Write(scene.screen());
		Console.WriteLine("p1-p4 your card, e1-e4 enemy card, s1-s4 spell, c1.. card in the selection, a available cards, f fight, q quit");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "q") {
			scene.click(line);
			Console.Write(scene.screen());
		}
	}
}
