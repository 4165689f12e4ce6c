using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as example/'s Program does (its scene builders), with a fresh PlayerPrefs folder
/// and a fixed Random seed, and advances simulated frames. The engine and the game keep their state
/// in statics, so every test starts from the statics as they were before the first game ran.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly List<(FieldInfo field, object value)> initialStatics = new List<(FieldInfo, object)>();
	static bool registered;

	protected readonly string profileFolder;

	protected GameTest()
	{
		if (!registered)
		{
			foreach (Type t in typeof(Game).Assembly.GetTypes())
			{
				if (t.IsGenericTypeDefinition) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						initialStatics.Add((f, copy(f.GetValue(null))));
			}
			Scenes.Register();
			registered = true;
		}
		profileFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		restart();
	}

	static object copy(object value)
	{
		if (value is Array a) return a.Clone();
		if (value is IList l && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), l);
		return value;
	}

	/// <summary>
	/// Quits nothing and keeps the profile folder: the next start of the game on the same device.
	/// </summary>
	protected void restart()
	{
		foreach ((FieldInfo field, object value) in initialStatics)
			field.SetValue(null, copy(value));
		Engine.Reset();
		AudioListener.pause = false;
		Engine.SetPrefsFolder(profileFolder);
		Engine.Seed(1);
		Engine.LoadFirstScene();
	}

	/// <summary>
	/// Boots a new profile and chooses a starter car (steps presses of the left arrow, then play and
	/// yes): the race of the first map starts.
	/// </summary>
	protected void chooseStarterCar(int steps = 0)
	{
		seconds(1.5f);
		Assert.Equal((int)Constants.eSceneIndex.eSI_CarSelectScene, SceneManager.GetActiveScene().buildIndex);
		StarterCarGUI gui = find<StarterCarGUI>();
		for (int i = 0; i < steps; i++) gui.changeCarLeft();
		gui.onPlay();
		GUI2D.Instance.ConfirmPopUp.onAccept();
		seconds(1f);
	}

	/// <summary>
	/// A returning player: a starter car was chosen on an earlier start; the game starts again and
	/// the main menu is open.
	/// </summary>
	protected void startReturning()
	{
		chooseStarterCar();
		restart();
		// the loading screen covers the menu until it is ready, at about 2.3 s
		seconds(3f);
		Assert.Equal((int)Constants.eSceneIndex.eSI_MenuScene, SceneManager.GetActiveScene().buildIndex);
	}

	/// <summary>
	/// A returning player (after menu steps of its own, if any) picks the mode with its button and
	/// the first map: the race is on.
	/// </summary>
	protected void startRace(Action<GameModeSelection> mode, Action inMenu = null)
	{
		startReturning();
		if (inMenu != null) inMenu();
		find<MainMenu>().onPlay();
		frames(1);
		mode(find<GameModeSelection>());
		frames(1);
		find<MapSelection>().onMap1();
		seconds(2f);
		Assert.NotNull(Gamelogic.GM());
	}

	protected static T find<T>() where T : Component
	{
		foreach (GameObject go in allRoots())
		{
			T c = go.transform.GetComponentInChildren<T>();
			if (c != null) return c;
		}
		return null;
	}

	/// <summary>
	/// The scene objects that example/'s builders name: the canvas with GUI2D's screens, and the
	/// scripts' own objects.
	/// </summary>
	static IEnumerable<GameObject> allRoots()
	{
		foreach (string name in new[] { "Canvas", "Game", "StartCarHandler", "Gamelogic", "RoadGenerator", "World", "Storage", "MenuCars", "StarterCars" })
		{
			GameObject go = GameObject.Find(name);
			if (go != null) yield return go;
		}
	}

	protected static void frames(int n) { Engine.Frames(n); }
	protected static void seconds(float s) { Engine.Seconds(s); }

	public void Dispose()
	{
		try { Directory.Delete(profileFolder, true); } catch (IOException) { }
	}
}
