using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour 
{
	public static SoundPlayer instance;
	public static bool Enabled = true;
	private static Dictionary<string,AudioClip> sounds;
	private static Dictionary<string,AudioSource> soundsLooped;
	
	/// <summary>
	/// Awake rather than Start so the static dictionaries exist before any other Start calls
	/// PlaySound.
	/// </summary>
	private void Awake()
	{
		instance = this;
		sounds = new Dictionary<string, AudioClip>();	
		soundsLooped = new Dictionary<string, AudioSource>();
		LoadSounds();
	}
	
	private void LoadSounds()
	{
		Object[] objs = Resources.LoadAll("Sounds");
		foreach(Object obj in objs)
		{
			AudioClip sound = (AudioClip)obj;
			
			// Clip names must be unique, or Add throws on the duplicate and later sounds are never
			// loaded.
			sounds.Add(sound.name,sound);
		}
	}

	//save sound state
	private static bool muteMusicMode = false;
	private static float muteMusic;

	private void Update()
	{

		if (MusicPlayer.Enabled)
		if (muteMusicMode)
		{
			// A forced sound sets timeScale to 1, so a zero delta is taken as a pause that has to
			// be lifted for the countdown to run.
			if (Time.deltaTime == 0)
				Time.timeScale = 1;
			
			if (muteMusic > 0)
				muteMusic -= Time.deltaTime;
			else
			{
				// Once the forced sound's length has elapsed, music is unmuted and time is frozen
				// again.
				Time.timeScale = 0;
				MusicPlayer.Instance.GetComponent<AudioSource>().mute = false;
				muteMusicMode = false;
			}
		}
	}
	//play sound on its own audio source
	public bool PlayLoopSound(string name)
	{
		if (Enabled) {
			if (!soundsLooped.ContainsKey (name)) {
				// Each looped name gets its own AudioSource the first time; later calls only
				// restart it if it has stopped.
				soundsLooped.Add (name, gameObject.AddComponent<AudioSource> ());
				soundsLooped [name].clip = sounds [name];
				soundsLooped [name].Play ();
				return true;
			} else if (!soundsLooped [name].isPlaying) {
				soundsLooped [name].Play ();
				return true;
			}
			return false;
		} else
			return false;
	}
	
	public static void PlaySound(string name, bool forced = false)
	{
		if (Enabled)
      {
			try {
				// A name with no exact match is taken as a substring, and a random clip whose name
				// contains it is played.
				if (!sounds.ContainsKey (name))
				name = GetRandomSound (name);
				if (forced)
				{
					Time.timeScale = 1;
					muteMusicMode = true;
					// Indexed by the name found above, so a forced call with a partial name mutes
					// for that clip's length, and one with no match changes nothing.
					muteMusic = sounds[name].length;
					MusicPlayer.Instance.GetComponent<AudioSource>().mute = true;
				}
				AudioSource.PlayClipAtPoint (sounds [name], Vector3.zero);
			} catch {
				Debug.Log ("No sound founded");
			}
		}
	}

	//get random sound from sounds dictionary
	private static string GetRandomSound(string name)
	{
		List<string> _sounds = new List<string> ();

		foreach (KeyValuePair<string,AudioClip> pair in sounds)
			if (pair.Key.Contains(name))
				_sounds.Add(pair.Key);

		// Range with int bounds excludes Count; an empty match list throws, caught by the caller.
		return _sounds[Random.Range(0, _sounds.Count)];	
	}
}
