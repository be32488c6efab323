using UnityEngine;

namespace Patterns
{
    /// <summary>
    /// Base for a component that a scene holds once. Instance finds the scene's T when it is unset
    /// or its object was destroyed, so a new scene gets its own.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }
    }
}
