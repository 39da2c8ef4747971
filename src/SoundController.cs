using UnityEngine;
using IxlaVel.Gaming.Engine;

/// <summary>
/// The game's sounds. It is the scene's _SFXController, so Button's sound effects and the
/// settings' SFX switch share one mute. BGSound is the music that the music switch mutes.
/// </summary>
public class SoundController : _SFXController
{
	public AudioClip ButtonClick, Swoop, GameOver;
	public AudioSource BGSound;

	public void PlaySound(AudioClip clip)
	{
		if (!IsMute)
		{
			GetComponent<AudioSource>().PlayOneShot(clip);
		}
	}

	public void MuteSound()
	{
		IsMute = true;
	}

	public void ResumeSound()
	{
		IsMute = false;
	}
}
