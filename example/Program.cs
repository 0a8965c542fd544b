// The start: does the Unity player's part. It builds and wakes the scene, then runs frames as the
// commands on standard input ask (see Commands), and saves PlayerPrefs when the input ends.
// An argument WIDTHxHEIGHT sets the screen, 480x800 unless given.
using System;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		if(args.Length > 0) {
			string[] size = args[0].Split('x');
			Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), true);
		}
		Scene.Load();
		Console.WriteLine(Commands.Status());
		string line;
		while((line = Console.ReadLine()) != null) {
			if(line.Trim().Length > 0) {
				Console.WriteLine(Commands.Run(line));
			}
		}
		PlayerPrefs.Save();
		Engine.Unload();
	}
}
