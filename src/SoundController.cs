/*
 * Plays the game's sound effects through one AudioSource reached via the static sound field, which
 * Awake sets. Delayed calls start a coroutine that waits and then plays the clip as a one-shot, so
 * several clips can overlap on the same source.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects through one AudioSource. A float argument is a delay in seconds.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController sound;
    public AudioSource audioSource;
    public AudioClip matchSwap;
    public AudioClip explodeThunder;
    public AudioClip explodeBoom;
    public AudioClip click;
    public AudioClip blended;
    public AudioClip star;
    public AudioClip rocket;

    private void Awake()
    {
        sound = this;
    }

    public void MatchSwap(float delay)
    {
        StartCoroutine(PlayLate(matchSwap, delay));
    }

    public void ExplodeThunder(float delay)
    {
        StartCoroutine(PlayLate(explodeThunder, delay));
    }

    public void ExplodeBoom(float delay)
    {
        StartCoroutine(PlayLate(explodeBoom, delay));
    }

    public void Click()
    {
        audioSource.PlayOneShot(click);
    }

    public void BlendedSound()
    {
        audioSource.PlayOneShot(blended);
    }

    public void StarSoundPlay()
    {
        audioSource.PlayOneShot(star);
    }

    public void rocket_Sound()
    {
        audioSource.PlayOneShot(rocket);
    }

    private IEnumerator PlayLate(AudioClip clip, float delay)
    {
        // WaitForSeconds follows Time.timeScale, and the clip never plays if this object is
        // disabled or destroyed before the wait ends.
        yield return new WaitForSeconds(delay);
        audioSource.PlayOneShot(clip);
    }
}
