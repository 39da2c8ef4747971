using UnityEngine;
/*
 * Description: Control methods for sound effects
 **/
namespace IxlaVel.Gaming.Engine
{
    public abstract class _SFXController : MonoBehaviour
    {
        public AudioClip[] SFXClips;

        private static AudioClip[] soundEffects;
        private static AudioSource source;

        public static bool IsMute = false;

        void Awake()
        {
            soundEffects = SFXClips;
            source = this.GetComponent<AudioSource>();
        }

        /// <summary>
        /// Plays the clip once on the controller's AudioSource. An index out of range or a null
        /// slot is ignored.
        /// </summary>
        public static void AudioPlaySFX(int clipNo)
        {
            if (IsMute || !source || soundEffects == null || clipNo < 0 || clipNo >= soundEffects.Length || soundEffects[clipNo] == null)
            {
                return;
            }
            source.PlayOneShot(soundEffects[clipNo]);
        }
    }
}
