using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazy singleton. On first access it creates one object, kept across scene loads, that carries the
/// AudioSources: one per effect clip and one for the music. Clips are loaded by name from Resources
/// and cached. Effects play only while sound is enabled, music only while music is enabled.
/// </summary>
public class SoundManager {

	public enum eSoundClip2D {
		fx_Menu,
		msc_Traffic_Free_1,
		msc_Traffic_Free_2,
		fx_GuiTap,
		fx_Swipe,
		fx_CarUnlocked,
		fx_PaintSpray_1,
		fx_PartFound,
		fx_MapPartFound,
		fx_CoinPickUp_1,
		fx_CoinPickRegister,
		fx_CB_Call_1,
		// PlayRandom2D picks from consecutive members, so the numbered clips stay in order.
		fx_Game_Car_Crash_1,
		fx_Game_Car_Crash_2,
		fx_Game_Car_Crash_3,
		fx_Game_Car_Crash_4,
		fx_Game_Car_Crash_5,
		fx_NearMiss_1,
		fx_NearMiss_2,
		fx_NearMiss_3,
		fx_TrainCross,
		fx_Game_Mission_Complete,
		fx_TimeTrialFailed,
		fx_Results_1,
		fx_Results_2,
		fx_Results_3
	}

	public enum eSoundClip3D {
		fx_Siren_1
	}

	public static float MusicVolume = 1f;

	private GameObject soundObject;
	private AudioSource musicSource;
	private Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	private static SoundManager _instance = null;
	public static SoundManager Instance {
		get {
			if(_instance == null) {
				_instance = new SoundManager();
				_instance.soundObject = new GameObject("SoundManager");
				Object.DontDestroyOnLoad(_instance.soundObject);
				_instance.musicSource = _instance.soundObject.AddComponent<AudioSource>();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Un-pauses all audio, unless the user turned sound off.
	/// </summary>
	public static void resumeAudioListener() {
		if(User.Instance.SoundEnabled) {
			AudioListener.pause = false;
		}
	}

	public AudioClip GetSound(string name) {
		AudioClip clip;
		if(!clips.TryGetValue(name, out clip)) {
			clip = Resources.Load<AudioClip>(name);
			clips[name] = clip;
		}

		return clip;
	}

	public AudioClip GetSound3D(string name) {
		return GetSound(name);
	}

	/// <summary>
	/// loop -1 repeats the clip until it is stopped; any other value plays it once.
	/// </summary>
	public void Play2D(eSoundClip2D clip, int loop = 0, float pitch = 1f) {
		play2D(clip, loop, pitch);
	}

	/// <summary>
	/// Plays one of count clips, numbered on from firstClip.
	/// </summary>
	public void PlayRandom2D(eSoundClip2D firstClip, int count, int loop = 0) {
		play2D(firstClip + UnityEngine.Random.Range(0, count), loop, 1f);
	}

	/// <summary>
	/// The returned source keeps this clip, so the caller can play it again. Null while sound is off.
	/// </summary>
	public AudioSource Play2DWithAudio(eSoundClip2D clip) {
		return play2D(clip, 0, 1f);
	}

	public void Stop2D(eSoundClip2D clip) {
		AudioSource src;
		if(sources.TryGetValue(clip.ToString(), out src)) {
			src.Stop();
		}
	}

	/// <summary>
	/// All music plays on one source, so a new track replaces the one playing. Null while music is off.
	/// </summary>
	public AudioSource PlayMusic(eSoundClip2D clip, float volume, int loop = -1, float pitch = 1f) {
		if(!User.Instance.MusicEnabled) {
			return null;
		}

		musicSource.clip = GetSound(clip.ToString());
		musicSource.volume = volume;
		musicSource.loop = (loop == -1);
		musicSource.pitch = pitch;
		musicSource.Play();

		return musicSource;
	}

	public void stopAllClips() {
		musicSource.Stop();
		foreach(AudioSource src in sources.Values) {
			src.Stop();
		}
	}

	private AudioSource play2D(eSoundClip2D clip, int loop, float pitch) {
		if(!User.Instance.SoundEnabled) {
			return null;
		}

		string name = clip.ToString();
		AudioSource src;
		if(!sources.TryGetValue(name, out src)) {
			src = soundObject.AddComponent<AudioSource>();
			src.clip = GetSound(name);
			sources[name] = src;
		}
		src.loop = (loop == -1);
		src.pitch = pitch;
		src.Play();

		return src;
	}
}
