using System;
using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    /// <summary>
    /// What a Button hands its observers: the button's GameObject and the Button itself.
    /// </summary>
    [Serializable]
    public class ButtonEventArgs
    {
        public GameObject Container;
        public MonoBehaviour Sender;
    }

    /// <summary>
    /// One notification that a Button posts: its name, its data, a pause or unpause before it and a
    /// sound effect after it.
    /// </summary>
    [Serializable]
    public class ButtonEvent
    {
        public string Function;
        public ButtonEventArgs EventData = new ButtonEventArgs();
        public PauseEffect CanPause;
        public bool IsSound;
        public int SFXClipNo;
    }
}
