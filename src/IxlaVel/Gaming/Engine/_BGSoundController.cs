/*
 * Plays background music through this object's AudioSource, driven by static methods any code can
 * call. Start copies the inspector clips into static fields and picks a clip for the loaded scene.
 * The static methods only store a pending clip or volume and raise a flag, and Update applies it
 * on the next frame while syncing mute and playing state.
 */
using System.Collections.Generic;
using UnityEngine;
/*
 * Description: Control methods for BackGround soundRequest
 **/
namespace IxlaVel.Gaming.Engine
{
    public abstract class _BGSoundController : MonoBehaviour
    {
		public AudioClip[] BGMusics;
		public AudioClip BGDefault;

        private static bool isPlaying = false;
		private static AudioClip[] backgroundMusics;
		private static AudioClip defaultBackMusic;
		private static AudioClip currentClip;
		private static bool isAClipChange = false;
		private static bool isVolumeChange = false;
		private static float volume = 0.5f;
        private static Dictionary<string, int> bg;

		public static bool IsMute =false;

		void Start()
		{
			backgroundMusics = BGMusics;
			defaultBackMusic = BGDefault;
			ChangeBGSound();
		}

		void Update()
		{

			// Cached each frame so the static IsPlaying can answer without a component.
			isPlaying = this.GetComponent<AudioSource> ().isPlaying;
			this.GetComponent<AudioSource> ().mute = IsMute;
			if (isAClipChange) {
				isAClipChange = false;
				this.GetComponent<AudioSource> ().clip = currentClip;
				this.GetComponent<AudioSource> ().Play ();
			}
			if (isVolumeChange)
			{
				isVolumeChange = false;
				this.GetComponent<AudioSource>().volume = volume;
			}
		}
	  
		public static void AudioPlayBG (int clipNo )
	  	{
			if (clipNo < 0) {
			return;
		}
		// Out-of-range indexes and empty slots are ignored.
		if (backgroundMusics.Length > clipNo && backgroundMusics [clipNo] != null) {
			currentClip = backgroundMusics [clipNo];
			isAClipChange = true;
		}

		}
		public static bool IsPlaying()
		{
			
			return isPlaying;
		}
		public static void SetMusicVolume(float volumePercent )
		{
			// Expects 0–100, so 50 becomes 0.5.
			volume = volumePercent / 100;
			isVolumeChange = true;
		}	
		
		public static void ChangeBGSound()
		{
			switch (Application.loadedLevelName) {
			case "MainMenu":
			case "Wait":
				if (defaultBackMusic == null) {
					return;
				}
				currentClip = defaultBackMusic;
				isAClipChange = true;
				break;
			default:
				if (backgroundMusics.Length <=0) {
					return;
				}
				// Integer Random.Range excludes the upper bound, so with 3 clips it yields 0, 1 or
				// 2.
				AudioPlayBG (Random.Range(0,backgroundMusics.Length));
				break;
			}
		}
		
		
	}
}
