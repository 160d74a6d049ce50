using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host's scenes with typed commands, as a player does, from a fresh install.
/// </summary>
public abstract class Play {

	protected StringWriter log = new StringWriter();

	protected Play () {
		Scenes.Register();
		PlayerPrefs.DeleteAll();
		Social.localUser.authenticated = false;
		AdMobControllerScript.isInputEnabled = true;
		NewProcess();
		Console.SetOut(log);
	}

	// As when the game starts again: the platforms' shared counter is 0.
	protected static void NewProcess () {
		typeof(BaseMechanicScrpit).GetField("baseNumber", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
	}

	protected static void Run (params string[] lines) {
		foreach (string line in lines)
			Assert.True(Scenes.Run(line), line);
	}

	protected static string Scene => SceneManager.GetActiveScene().name;

	protected static T Find<T> () where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();

	protected static CameraMechanicsScript Mechanics => Find<CameraMechanicsScript>();

	protected static PlayerMechanicsScript Player => Find<PlayerMechanicsScript>();

	protected static BaseMechanicScrpit Platform (int index) {
		return UnityEngine.Object.FindObjectsOfType<BaseMechanicScrpit>().FirstOrDefault(b => (int)Scenes.Get(b, "myIndex") == index);
	}

	protected static void Menu () {
		SceneManager.LoadScene("MainMenu");
		Run("wait 0.1");
	}

	// Through the menu's mode button; the player then rests on the start platform.
	protected static void Level (int mode, int seed) {
		Menu();
		UnityEngine.Random.InitState(seed);
		Run("click SetDifficultyPlay " + mode, "wait 1.5");
	}

	protected static void Tap (Vector3 world) {
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		Run($"tap {p.x} {p.y}");
	}

	protected static void Land (int index, float wait = 0.6f) {
		Tap(Platform(index).transform.position);
		Run("wait " + wait);
	}
}
