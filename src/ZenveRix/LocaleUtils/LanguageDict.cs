/*
 * Loads one language from a text file. The first line gives the code and the name, and each later
 * line maps a key to its text. Read returns false only when the file is missing.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Assemblies;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ZenveRix.LocaleUtils
{
    class LanguageDict
    {
        string code_;
        string name_;

        Dictionary<string, string> dict_;

        public string Code { get { return code_; } set { code_ = value; } }
        public string Name { get { return name_; } set { name_ = value; } }
        public Dictionary<string, string> Dict { get { return dict_; } set { dict_ = value; } }

        public LanguageDict()
        {
            code_ = "";
            name_ = "";
            dict_ = new Dictionary<string, string>();
        }

        public bool Read(string filepath)
        {
            if (!File.Exists(filepath)) return false;

            var lines = File.ReadAllLines(filepath);
            string line;
            for (int i = 0; i < lines.Length; ++i)
            {
                line = lines[i].Trim();
                if (i == 0)
                {
                    // An empty separator array splits on whitespace, so "en English" gives code
                    // "en" and name "English". With fewer than two parts, both stay empty.
                    var values = line.Split(new char[] { });
                    if (values.Length >= 2)
                    {
                        code_ = values[0];
                        name_ = values[1];
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(line) && !string.IsNullOrWhiteSpace(line))
                    {
                        // The key ends at the first space or tab, and the trimmed rest is the
                        // value, so "greet Hello there" maps "greet" to "Hello there".
                        int firstWhitespacePosition = line.IndexOfAny(new char[] { ' ', '\t' });
                        if (firstWhitespacePosition < 0)
                            continue;
                        string key = line.Substring(0, firstWhitespacePosition).Trim();
                        string value = line.Substring(firstWhitespacePosition).Trim();

                        // For duplicate keys, the first line wins.
                        if (!dict_.ContainsKey(key))
                        {
                            dict_.Add(key, value);
                        }
                    }
                }
            }
            return true;
        }
    }
}
