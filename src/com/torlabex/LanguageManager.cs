using System;
using System.Collections.Generic;

namespace com.torlabex
{
    /// <summary>
    /// Texts by key for each locale. A locale file holds one KEY=text per line; blank lines and
    /// lines starting with # are skipped, and \n in a text is a line break. Tokens are written
    /// {0}, {1}, ... in a text and filled in by position.
    /// </summary>
    public class LanguageManager
    {
        private static LanguageManager _api;

        private readonly Dictionary<string, Dictionary<string, string>> _locales = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, string> _flagUrls = new Dictionary<string, string>();
        private string _locale;

        /// <summary>
        /// Called after SetLocale, so localized texts can redraw.
        /// </summary>
        public Action OnLocaleChange;

        public static LanguageManager api
        {
            get { return _api ?? (_api = new LanguageManager()); }
        }

        /// <summary>
        /// Adding a locale again replaces its texts.
        /// </summary>
        public void AddLocale(string locale, string data)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            foreach (string line in data.Split('\n'))
            {
                string row = line.TrimEnd('\r');
                int split = row.IndexOf('=');
                if (row.StartsWith("#") || split <= 0)
                {
                    continue;
                }
                texts[row.Substring(0, split).Trim()] = row.Substring(split + 1).Replace("\\n", "\n");
            }
            this._locales[locale] = texts;
        }

        public void AddFlagUrl(string locale, string url)
        {
            this._flagUrls[locale] = url;
        }

        public string GetFlagUrl(string locale)
        {
            string url;
            return this._flagUrls.TryGetValue(locale, out url) ? url : null;
        }

        /// <summary>
        /// The added locales, in the order they were added.
        /// </summary>
        public List<string> GetLocales()
        {
            return new List<string>(this._locales.Keys);
        }

        public void SetLocale(string locale)
        {
            this._locale = locale;
            if (this.OnLocaleChange != null)
            {
                this.OnLocaleChange();
            }
        }

        /// <summary>
        /// Null until SetLocale.
        /// </summary>
        public string GetLocale()
        {
            return this._locale;
        }

        /// <summary>
        /// The text of key in the current locale; a key that is missing (or no locale set) gives
        /// the key itself.
        /// </summary>
        public string GetKey(string key)
        {
            Dictionary<string, string> texts;
            string text;
            if (key != null && this._locale != null && this._locales.TryGetValue(this._locale, out texts) && texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        /// <summary>
        /// tokens[i] replaces {i} in the text, e.g. "Invite {0}/{1}" with "2", "5" gives
        /// "Invite 2/5". Null tokens leave the text as it is.
        /// </summary>
        public string GetKey(string key, params string[] tokens)
        {
            string text = this.GetKey(key);
            if (text != null && tokens != null)
            {
                for (int i = 0; i < tokens.Length; i++)
                {
                    text = text.Replace("{" + i + "}", tokens[i]);
                }
            }
            return text;
        }

        public string GetKey(string key, List<object> tokens)
        {
            return this.GetKey(key, tokens == null ? null : tokens.ConvertAll(Convert.ToString).ToArray());
        }
    }
}
