/*
 * Plays looping background music from one AudioSource, and plays one-shot or looping effects from
 * a pool of extra AudioSources on the same object. Music tracks and effect clips are loaded from
 * Resources on first use and cached. When the player or spouse dances, the music is swapped for a
 * dance clip, and the track returns once both have stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundFXManager : MonoBehaviour
{
	private const string MUSIC_PATH = "Sounds/Music/";
	private const string SFX_PATH = "Sounds/SFX/";
	private List<AudioSource> audioSources = new List<AudioSource> ();
	private List<AudioClip> sfxClips = new List<AudioClip> ();
	private AudioSource musicSource;
	/// <summary>
	/// Four cached tracks indexed like SoundType.MUSIC; Start plays index 3 first.
	/// </summary>
	private AudioClip[] music = new AudioClip[4];
	public UISlider musicVolumeSlider;
	public UISlider fxVolumeSlider;
	private int musicIndex = 3;
	private bool playerDancing;
	private bool spouseDancing;
	public float fxVolume = 0.5f;

	private void Start ()
	{
		musicSource = gameObject.AddComponent<AudioSource> ();
		musicSource.loop = true;
		musicSource.volume = 0.5f;

		music [musicIndex] = Resources.Load (MUSIC_PATH + SoundType.MUSIC [musicIndex], typeof(AudioClip)) as AudioClip;
		if (music [musicIndex] != null) {
			musicSource.clip = music [musicIndex];
			musicSource.Play ();
		}
	}

	private void Update ()
	{
	}

	public void PlayNextSong ()
	{
		// Track changes are ignored while anyone dances, so the dance clip is not cut off.
		if (!playerDancing && !spouseDancing) {
			musicIndex++;
			// Wraps from 3 back to 0, cycling through the four tracks.
			if (musicIndex > 3) {
				musicIndex = 0;
			}

			if (music [musicIndex] == null) {
				music [musicIndex] = Resources.Load (MUSIC_PATH + SoundType.MUSIC [musicIndex], typeof(AudioClip)) as AudioClip;
			}

			if (music [musicIndex] != null) {
				musicSource.clip = music [musicIndex];
				musicSource.Play ();
			}
		}
	}

	public void Dance (bool isPlayer)
	{
		// Only the first dancer switches the clip; a second Dance call just sets its own flag.
		if (!playerDancing && !spouseDancing) {
			musicSource.clip = Resources.Load (SFX_PATH + SoundType.DANCE, typeof(AudioClip)) as AudioClip;
			musicSource.Play ();

		}

		if (isPlayer) {
			playerDancing = true;
		} else {
			spouseDancing = true;
		}
	}

	public void StopDance (bool isPlayer)
	{
		// Restores the current track only when the caller was the sole dancer; e.g. if the player
		// stops while the spouse still dances, the dance clip keeps playing.
		if ((isPlayer && playerDancing && !spouseDancing) || (!isPlayer && !playerDancing && spouseDancing)) {
			musicSource.clip = music [musicIndex];
			musicSource.Play ();
		}

		if (isPlayer) {
			playerDancing = false;
		} else {
			spouseDancing = false;
		}
	}

	/// <summary>
	/// Returns the first idle pooled source, or adds a new one at the current fxVolume, so the pool
	/// only grows.
	/// </summary>
	private AudioSource FindOpenSource ()
	{
		for (int i=0; i<audioSources.Count; i++) {
			if (!audioSources [i].isPlaying) {
				return audioSources [i];
			}
		}

		AudioSource newSource = gameObject.AddComponent<AudioSource> ();
		audioSources.Add (newSource);
		newSource.volume = fxVolume;
		return newSource;
	}

	public void PlaySound (string name)
	{
		PlaySound (name, false);
	}

	public void PlaySound (string name, bool loop)
	{
		AudioSource source = FindOpenSource ();
		source.loop = loop;
		AudioClip clip = null;
		// Cached clips are matched by name ignoring case; a miss loads the clip from Resources and
		// caches it only if it is found.
		foreach (AudioClip c in sfxClips) {
			if (c.name.ToLower () == name.ToLower ()) {
				clip = c;
				break;
			}
		}
		if (clip == null) {
			clip = Resources.Load (SFX_PATH + name, typeof(AudioClip)) as AudioClip;
			if (clip != null) {
				sfxClips.Add (clip);
			}
		}
		if (clip != null) {
			source.clip = clip;
			source.Play ();
		} else {
			// The source picked above stays idle and is reused by the next call.
			Debug.LogWarning ("WARNING: audio clip " + name + " not found");
		}
	}

	/// <summary>
	/// Stops only the first playing source whose clip name matches, ignoring case.
	/// </summary>
	public void stopSound (string name)
	{
		for (int i=0; i<audioSources.Count; i++) {
			if (audioSources [i] != null && audioSources [i].clip != null && audioSources [i].clip.name.ToLower () == name.ToLower ()) {
				if (audioSources [i].isPlaying) {
					audioSources [i].Stop ();
					return;
				}
			}
		}
	}

	//music volume
	public void MusicVolumeChange (IUIObject obj)
	{
		musicSource.volume = musicVolumeSlider.Value;
	}
	public float GetMusicVolume ()
	{
		return musicSource.volume;
	}
	public void SetMusicVolume (float volume)
	{
		musicSource.volume = volume;
	}

	//sound FX volume
	public void FXVolumeChange (IUIObject obj)
	{
		fxVolume = fxVolumeSlider.Value;

		// FindOpenSource gives new sources fxVolume, so updating every pooled source here keeps
		// the whole pool at one volume.
		foreach (AudioSource s in audioSources) {
			s.volume = fxVolume;
		}
	}

	/// <summary>
	/// Returns null when no SoundFXManager object is in the scene.
	/// </summary>
	public static SoundFXManager FindSoundFXManager ()
	{
		SoundFXManager fx = null;
		GameObject gameObject = GameObject.Find ("SoundFXManager");
		if (gameObject != null) {
			fx = gameObject.GetComponent<SoundFXManager> ();
		}
		return fx;
	}
}
