using System.Collections.Generic;
using UnityEngine;

namespace AutoLocalization
{
    public enum AvailableLanguage
    {
        English,
        ChineseSimp,
    }

    /// <summary>
    /// An asset with one instance, loaded from Resources under the name of T the first time it is asked for.
    /// </summary>
    public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
    {
        private static T _entity;

        public static T Entity
        {
            get
            {
                if (_entity == null)
                    _entity = Resources.Load<T>(typeof(T).Name);
                return _entity;
            }
        }
    }

    public class LocalizationData : SingletonScriptableObject<LocalizationData>
    {
        public AvailableLanguage CurrentLanguage;

        /// <summary>Each key's text, by language name.</summary>
        public Dictionary<string, Dictionary<string, string>> Texts;

        public string GetLocalizedText(string key)
        {
            return Texts[key][CurrentLanguage.ToString()];
        }
    }
}
