using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    /// <summary>
    /// The one T in the scene, made on a GameObject of its own when there is none.
    /// </summary>
    public static class SingletonAuto<T> where T : MonoBehaviour
    {
        private static T me;

        public static T Me
        {
            get
            {
                if (!me) me = Object.FindObjectOfType<T>();
                if (!me) me = new GameObject(typeof(T).Name).AddComponent<T>();
                return me;
            }
        }
    }
}
