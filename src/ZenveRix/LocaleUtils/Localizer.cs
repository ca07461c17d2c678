/*
 * Keeps every loaded LanguageDict in a static map keyed by code, with one of them active for
 * lookups. Init tries lang.text beside the assembly, then lang/lang.text, as the active language,
 * and then adds each *.txt file in the lang folder. If neither lang.text loads, the first file
 * that reads successfully becomes active. LOC looks up keys in the active dictionary and falls
 * back to a default or the key itself, and SetActiveLanguageDict switches languages by code or
 * name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace ZenveRix.LocaleUtils
{
    class Localizer
    {
        /// <summary>
        /// Stays null until a file loads, and LOC returns its fallbacks until then.
        /// </summary>
        static LanguageDict s_ActiveLanguageDict = null;
        /// <summary>
        /// Because the map is static, a repeated Init adds to it, and a code already present keeps
        /// its first dictionary.
        /// </summary>
        static Dictionary<string, LanguageDict> s_Dictionaries = new Dictionary<string, LanguageDict>();

        Localizer()
        {
        }

        /// <summary>
        /// Initializer and Loader method, loads language dictionaries (text files)
        /// </summary>
        /// <returns></returns>
        public static bool Init()
        {
			string currentAssemblyPath = Path.GetDirectoryName(typeof(Localizer).Assembly.Location);
			string langFolder = Path.Combine(currentAssemblyPath, "lang");
			
			if (File.Exists(Path.Combine(currentAssemblyPath, "lang.text")))
						{
							LanguageDict dict_default = new LanguageDict();
                    if (dict_default.Read(Path.Combine(currentAssemblyPath, "lang.text")))
                    {
                        s_ActiveLanguageDict = dict_default;
                        // A header without two fields leaves the code empty, so such a dictionary
                        // is stored under "".
                        if (!s_Dictionaries.ContainsKey(dict_default.Code))
                            s_Dictionaries.Add(dict_default.Code, dict_default);
                    }
			}
			
            if (s_ActiveLanguageDict == null)
            {
                if (File.Exists(Path.Combine(langFolder, "lang.text")))
                {
					LanguageDict dict_lang = new LanguageDict();
                    if (dict_lang.Read(Path.Combine(langFolder, "lang.text")))
                    {
                        s_ActiveLanguageDict = dict_lang;
                        if (!s_Dictionaries.ContainsKey(dict_lang.Code))
                            s_Dictionaries.Add(dict_lang.Code, dict_lang);
                    }
                }
            }
            
            if (Directory.Exists(langFolder))
            {
                // Which file becomes active here depends on enumeration order, which the API does
                // not guarantee.
                foreach (var dictPath in Directory.EnumerateFiles(langFolder, "*.txt", SearchOption.TopDirectoryOnly))
                {
					var dict = new LanguageDict();
                    if (dict.Read(dictPath))
                    {
                        if (s_ActiveLanguageDict == null)
                            s_ActiveLanguageDict = dict;

                        if (!s_Dictionaries.ContainsKey(dict.Code))
                            s_Dictionaries.Add(dict.Code, dict);
                    }
                }
            }

            // This is also true when the active dictionary was set by an earlier call, because it
            // is never reset.
            return s_ActiveLanguageDict != null;
        }

        /// <summary>
        /// Localization method
        /// </summary>
        /// <param name="code"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string LOC(string code, string defaultValue)
        {
            if (s_ActiveLanguageDict != null && s_ActiveLanguageDict.Dict.ContainsKey(code))
                return s_ActiveLanguageDict.Dict[code];
            return defaultValue;
        }

        /// <summary>
        /// Alternative Localization method
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string LOC(string code)
        {
            if (s_ActiveLanguageDict != null && s_ActiveLanguageDict.Dict.ContainsKey(code))
                return s_ActiveLanguageDict.Dict[code];
            // With no translation, the key itself is shown, for example LOC("Cancel") gives
            // "Cancel".
            return code;
        }

        /// <summary>
        /// Changes active language using language code. For example: english is "en", russian is "ru",...
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static bool SetActiveLanguageDict(string code)
        {
            // Codes are matched first. Then names are compared exactly, and the first match in map
            // order wins.
            if (s_Dictionaries.ContainsKey(code))
            {
                s_ActiveLanguageDict = s_Dictionaries[code];
                return true;
            }
            foreach (var pair in s_Dictionaries)
            {
                if (pair.Value.Name == code)
                {
                    s_ActiveLanguageDict = pair.Value;
                    return true;
                }
            }
            // On failure, the active dictionary is left unchanged.
            return false;
        }

        /// <summary>
        /// Returns the loaded language dictionaries by language code
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, LanguageDict> GetDictionaries()
        {
            // Returns the live map rather than a copy, so changes by callers affect later lookups.
            return s_Dictionaries;
        }
    }
}
