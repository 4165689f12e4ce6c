using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: registers the scenes, loads scene 0 and runs frames of simulated time until the game
/// quits, or for --seconds N. --profile DIR keeps PlayerPrefs in DIR instead of the default folder.
/// </summary>
static class Program
{
	public static int Main(string[] args)
	{
		float seconds = -1f;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--seconds")
				seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (args[i] == "--profile")
				Engine.SetPrefsFolder(args[++i]);
		}

		Scenes.Register();
		Engine.LoadFirstScene();
		if (seconds >= 0f)
			Engine.Seconds(seconds);
		else
			while (!Engine.QuitRequested)
				Engine.Frame();

		Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s" + (Engine.QuitRequested ? ", quit" : ""));
		return 0;
	}
}
