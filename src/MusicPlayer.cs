using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Needs an AudioSource on the same object; every method here fetches it with GetComponent each
/// time it is used.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour 
{
	//instance
	public static MusicPlayer Instance;

	//music is on
	public static bool Enabled = true;

	//music list
	private List<AudioClip> sounds;

	//Is track looped?
	private bool looped = false;

	//Initialization
	private void Start()
	{
		Instance = this;

		sounds = new List<AudioClip>();
		LoadSounds();
		PlayRandomTrack();
	}

	//load sounds from Resources/Music folder
	private void LoadSounds()
	{
		// Every asset under Music must be an AudioClip, or the cast below throws and Start stops
		// before any track plays.
		Object[] objs = Resources.LoadAll("Music");
		foreach(Object obj in objs)
		{
			AudioClip sound = (AudioClip)obj;
			sounds.Add(sound);
		}
	}

	//play track number i
	private void Play(int i)
	{
		if (Enabled)
		try {
		GetComponent<AudioSource>().clip = sounds[i];
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().Play ();		
		} catch {}
	}

	private void Update()
	{
		if (!Enabled)
			GetComponent<AudioSource>().Stop ();
		else
		{
		if (!GetComponent<AudioSource>().isPlaying)
			PlayRandomTrack ();
		}
	}
	
	//play random music track
	private void PlayRandomTrack()
	{
		// Range with int bounds excludes the max, so with 3 clips index is 0..2; with no clips it
		// returns 0 and Play swallows the exception.
		int index = Random.Range(0, sounds.Count);
		Play(index);
	}
}
