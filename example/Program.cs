using System;

// the start: builds the game_scene, then plays one typed line at a time and prints the HUD after each
public static class Program {

	public static void Main () {
		var game = new game_scene();
		game.play("- 1");
		Console.WriteLine(game.hud());
		string line;
		while((line = Console.ReadLine()) != null) {
			game.play(line);
			Console.WriteLine(game.hud());
		}
	}
}
