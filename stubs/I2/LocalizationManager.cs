// Stand-in for the I2 Localization plug-in's LocalizationManager. No translation data exists here,
// so GetTermTranslation returns the term itself. The languages are the two the game is set up with
// (English first, then Spanish); changing the current language raises OnLocalizeEvent, as I2 does.
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static readonly List<string> Languages = new List<string> { "English", "Spanish" };

        private static string _currentLanguage = Languages[0];

        public static event Action OnLocalizeEvent;

        public static string CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                if (value == _currentLanguage)
                {
                    return;
                }
                _currentLanguage = value;
                if (OnLocalizeEvent != null)
                {
                    OnLocalizeEvent();
                }
            }
        }

        public static List<string> GetAllLanguages()
        {
            return new List<string>(Languages);
        }

        public static string GetTermTranslation(string term)
        {
            return term;
        }
    }
}
