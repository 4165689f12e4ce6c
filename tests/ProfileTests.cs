using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The profile is saved (zipped, encrypted) and loaded on the next start; a damaged save
/// falls back to the backup; an older save is upgraded.
/// </summary>
public class ProfileTests : GameTest
{
	const string Primary = "PlayerData";
	const string Backup = "PlayerDataB";

	static string stored(string key) { return PlayerPrefs.GetString(key, string.Empty); }

	[Fact]
	public void Profile_ChangedCashAndCarAreSavedUnreadableAndLoadBackUnchangedOnTheNextStart()
	{
		startReturning();
		int car = (int)PlayerVehicle.eVehicle.Taxi == User.Instance.getVehicle() ? (int)PlayerVehicle.eVehicle.Rally : (int)PlayerVehicle.eVehicle.Taxi;
		User.Instance.addCash(4321);
		User.Instance.addVehicle(car);
		User.Instance.setVehicle(car);
		User.Instance.saveData();
		string json = JsonUtility.ToJson(User.Instance.Data);
		Assert.DoesNotContain("\"cash\"", stored(Primary));

		restart();
		Assert.Equal(json, JsonUtility.ToJson(User.Instance.Data));
		Assert.Equal(4321, User.Instance.Cash);
		Assert.Equal(car, User.Instance.getVehicle());
		Assert.True(User.Instance.isVehicleUnlocked(car));
	}

	[Fact]
	public void Profile_ADamagedPrimarySaveFallsBackToTheBackup()
	{
		startReturning();
		User.Instance.addCash(700);
		// the last backup was written more than five minutes ago: this save refreshes it too
		typeof(User).GetField("saveTimer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(User.Instance, DateTime.Now.AddMinutes(-6).Ticks);
		User.Instance.saveData();
		Assert.Equal(stored(Primary), stored(Backup));
		int car = User.Instance.getVehicle();
		// a save soon after writes the primary only
		User.Instance.addCash(50);
		User.Instance.saveData();
		Assert.NotEqual(stored(Primary), stored(Backup));

		// the primary was cut off while being written
		PlayerPrefs.SetString(Primary, stored(Primary).Substring(0, stored(Primary).Length / 2));
		restart();
		Assert.Equal(700, User.Instance.Cash);
		Assert.Equal(car, User.Instance.getVehicle());
		seconds(2f);
		Assert.Equal((int)Constants.eSceneIndex.eSI_MenuScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void Profile_AnOlderVersionSaveIsUpgradedAndTheUpgradeSaved()
	{
		startReturning();
		int car = User.Instance.getVehicle();
		// a save of version 10: sound and music off, HUD hints not done, no car items (no rims attached), no rating timer
		UserData old = User.Instance.Data;
		old.version = 10;
		old.soundOn = 0;
		old.musicOn = 0;
		old.tutorialsCompleted[(int)Constants.eTutorial.Hud_Tilt] = 0;
		old.tutorialsCompleted[(int)Constants.eTutorial.Hud_Touch] = 0;
		old.vItemDatas.Clear();
		old.ratingTimer = 0;
		string key = (string)typeof(User).GetField("ENCRYPT_KEY", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
		string written = RC4.Encrypt(key, Zipper.ZipString(JsonUtility.ToJson(old)));
		PlayerPrefs.SetString(Primary, written);

		restart();
		Assert.True(User.Instance.SoundEnabled && User.Instance.MusicEnabled);
		Assert.True(User.Instance.isTutorialCompleted(Constants.eTutorial.Hud_Tilt));
		Assert.True(User.Instance.isTutorialCompleted(Constants.eTutorial.Hud_Touch));
		Assert.NotEqual(0L, User.Instance.RatingTimer);
		Assert.Equal(VehicleParams.getVehicleDefaultRims(car), User.Instance.getVehicleActRim(car));
		Assert.Equal(car, User.Instance.getVehicle());
		Assert.NotEqual(written, stored(Primary));
		Assert.NotEqual(10, User.Instance.Data.version);
	}
}
