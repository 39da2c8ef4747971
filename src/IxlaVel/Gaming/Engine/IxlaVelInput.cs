using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    /// <summary>
    /// Mouse input with y measured from the top, as Button measures touches. A touch position read
    /// outside its phase is a point that no zone holds.
    /// </summary>
    public class IxlaVelInput : MonoBehaviour
    {
        private static readonly Vector2 invalidTouchPosition = new Vector2(int.MinValue, int.MinValue);

        public Vector2 MousePosition
        {
            get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); }
        }

        public bool IsTouchDown { get { return Input.GetMouseButtonDown(0); } }
        public bool IsTouchUp { get { return Input.GetMouseButtonUp(0); } }
        public bool IsTouchPressed { get { return Input.GetMouseButton(0); } }

        public Vector2 TouchDown { get { return IsTouchDown ? MousePosition : invalidTouchPosition; } }
        public Vector2 TouchUp { get { return IsTouchUp ? MousePosition : invalidTouchPosition; } }
        public Vector2 TouchPressed { get { return IsTouchPressed ? MousePosition : invalidTouchPosition; } }
    }
}
