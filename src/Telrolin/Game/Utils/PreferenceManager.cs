/*
 * Singleton wrapper over Unity's PlayerPrefs. Each setter and getter has a string-key form and a
 * PreferenceKey form; the latter uses the enum member's name as the key, so both forms reach the
 * same entry. Booleans are stored as the ints 1 and 0. Save writes pending changes to disk.
 */
using System;
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class PreferenceManager : SingletonInstance<PreferenceManager>
    {

        /// <summary>
        /// Save Player Preferences
        /// </summary>
        public void Save()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Clear All Player Preferences
        /// </summary>
        public void Clear()
        {
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// Delete Specific Key/Value Pair
        /// </summary>
        public void Delete(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        #region SETTERS
        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public void SetString(PreferenceKey key, string value)
        {
            // Enum.GetName turns the value into its member name; every PreferenceKey overload
            // below uses this same lookup.
            PlayerPrefs.SetString(Enum.GetName(typeof(PreferenceKey), key), value);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public void SetInt(PreferenceKey key, int value)
        {
            PlayerPrefs.SetInt(Enum.GetName(typeof(PreferenceKey), key), value);
        }

        public void SetBool(string key, bool value)
        {
            // Stored as an int, so GetInt on the same key reads 1 or 0.
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public void SetBool(PreferenceKey key, bool value)
        {
            PlayerPrefs.SetInt(Enum.GetName(typeof(PreferenceKey), key), value ? 1 : 0);
        }

        public void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public void SetFloat(PreferenceKey key, float value)
        {
            PlayerPrefs.SetFloat(Enum.GetName(typeof(PreferenceKey), key), value);
        }

        #endregion

        #region GETTERS

        public string GetString(string key)
        {
            // Takes no default argument, so a missing key gives PlayerPrefs' own default; GetFloat
            // behaves the same way, unlike GetInt and GetBool.
            return PlayerPrefs.GetString(key);
        }

        public string GetString(PreferenceKey key)
        {
            return PlayerPrefs.GetString(Enum.GetName(typeof(PreferenceKey), key));
        }

        public int GetInt(string key, int def = 0)
        {
            return PlayerPrefs.GetInt(key, def);
        }

        public int GetInt(PreferenceKey key, int def = 0)
        {
            return PlayerPrefs.GetInt(Enum.GetName(typeof(PreferenceKey), key), def);
        }

        public bool GetBool(string key, bool def = false)
        {
            // The default is turned into 1 or 0 for the lookup, and the result is true only for a
            // stored 1, so an int such as 2 written through SetInt reads as false.
            return PlayerPrefs.GetInt(key, def ? 1 : 0) == 1;
        }

        public bool GetBool(PreferenceKey key, bool def = false)
        {
            return PlayerPrefs.GetInt(Enum.GetName(typeof(PreferenceKey), key), def ? 1 : 0) == 1;
        }

        public float GetFloat(string key)
        {
            return PlayerPrefs.GetFloat(key);
        }

        public float GetFloat(PreferenceKey key)
        {
            return PlayerPrefs.GetFloat(Enum.GetName(typeof(PreferenceKey), key));
        }

        /// <summary>
        /// Only a string-key form exists; to test a PreferenceKey, pass its member name.
        /// </summary>
        public bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        #endregion
    }
}
