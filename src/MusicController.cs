/*
 * Keeps one persistent singleton that plays background music through a single AudioSource. Home
 * and map use clip 0, gameplay picks a clip by mode, and win or lose music plays once per flag.
 * bg_Volume is indexed in step with musicClips, so it needs at least as many entries.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
	public static MusicController music;
	public AudioClip[] musicClips;
	[Range(0f,1f)]
	public float[] bg_Volume;
	public AudioSource audioSource;
	public AudioClip Win;
	[Range(0f,1f)]
	public float Win_Volume;
	public AudioClip Lose;
	[Range(0f,1f)]
	public float Lose_Volume;

	[HideInInspector]
	public bool isRunOne = false;

	[HideInInspector]
	public bool isRunOneLose = false;
	// Use this for initialization
	void Awake()
	{
		// The first instance survives scene loads; any later duplicate is destroyed at once.
		if(music == null)
		{
			music = this;
			DontDestroyOnLoad (this.gameObject);
		}
		else
		{
			DestroyImmediate (this.gameObject);
		}
	}

	public void MusicOn()
	{
		audioSource.mute = false;
	}

	public void MusicOff()
	{
		audioSource.mute = true;
	}

	public void PlayOnHome()
	{
		audioSource.volume = bg_Volume [0];
		audioSource.clip = musicClips [0];
		audioSource.loop = true;
		audioSource.Play ();

	}

	public void PlayOnMap()
	{
		audioSource.Stop ();
		audioSource.volume = bg_Volume [0];
		audioSource.clip = musicClips [0];
		audioSource.loop = true;
		audioSource.Play ();
	}

	public void PlayOnGamePlay()
	{
		audioSource.Stop ();
		int clipIndex;
		// Boss battle uses the last clip and its volume. Otherwise, Random.Range with int bounds
		// picks index 1 or 2, so at least three clips are needed.
		if(Contance.MODE == "boss_battle")
		{
			clipIndex = musicClips.Length - 1;
			audioSource.volume = bg_Volume[musicClips.Length - 1];
		}
		else
		{
			clipIndex = UnityEngine.Random.Range (1, 3);
			audioSource.volume = bg_Volume[clipIndex];
		}
		audioSource.clip = musicClips[clipIndex];
		audioSource.loop = true;
		audioSource.Play ();
	}

	public void PlayWin()
	{
		// isRunOne is never cleared in this class, so repeat calls are ignored until other code
		// resets it; PlayLose works the same way with isRunOneLose.
		if(!isRunOne)
		{
			audioSource.Stop ();
			audioSource.clip = Win;
			audioSource.volume = Win_Volume;
			audioSource.loop = true;
			audioSource.Play ();
			isRunOne = true;
		}
	}

	public void PlayLose()
	{
		if (!isRunOneLose) {
			audioSource.Stop ();
			audioSource.clip = Lose;
			audioSource.volume = Lose_Volume;
			audioSource.loop = true;
			audioSource.Play ();
			isRunOneLose = true;
		}
	}

    public void SetVolumn(float vol)
    {
        audioSource.volume = vol;
    }
}
