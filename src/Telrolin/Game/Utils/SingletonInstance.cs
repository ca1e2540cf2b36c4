/*
 * Generic base for one-per-type singletons. Instance finds or creates the object on first use.
 * Awake lets the first instance claim the slot and keep its GameObject across scene loads.
 * Subclasses put their setup in PersonalAwake, so it runs only on the surviving instance.
 */
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class SingletonInstance<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// A generic static field gets a separate copy for each T, so every singleton type has its
        /// own slot.
        /// </summary>
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Finds an active GameObject named after T; if that object has no T component,
                    // Instance returns null. In the other branch, AddComponent runs Awake at once,
                    // which also fills _instance.
                    GameObject o = GameObject.Find(typeof(T).Name);
                    if (o)
                    {
                        _instance = o.GetComponent<T>();
                    }
                    else
                    {
                        o = new GameObject();
                        o.name = typeof(T).Name;
                        _instance = o.AddComponent<T>();
                    }
                }

                return _instance;
            }
        }

        protected virtual void Awake()
        {
            // If Instance already picked this object via Find, this branch is skipped: the object
            // is not renamed and not marked to survive scene loads, but PersonalAwake still runs.
            if (_instance == null)
            {
                _instance = this as T;
                gameObject.name = typeof(T).Name;
                DontDestroyOnLoad(gameObject);
            }
            else if (this != _instance)
            {
                // Destroys the whole duplicate GameObject, with any other components on it, and
                // skips PersonalAwake.
                Destroy(gameObject);
                return;
            }
            PersonalAwake();
        }

        protected virtual void PersonalAwake() { }
    }
}
