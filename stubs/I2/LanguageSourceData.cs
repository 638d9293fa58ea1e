// Stand-in for I2 Localization's LanguageSourceData, LanguageData and TermData: languages and terms read from a tab-separated file.
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    public class TermData
    {
        public string Term;
        /// <summary>One translation per language of the source, in its order; empty when untranslated.</summary>
        public string[] Languages;
    }

    public class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();

        private readonly Dictionary<string, TermData> _termsByName = new Dictionary<string, TermData>();

        /// <summary>
        /// Reads the file's text: a header "Term&lt;TAB&gt;English [en]&lt;TAB&gt;..." naming each language and its code, then one
        /// line a term with its translations; "\n" in a cell stands for a line break.
        /// </summary>
        public static LanguageSourceData FromTsv(string text)
        {
            var source = new LanguageSourceData();
            string[] lines = text.Replace("\r", "").Split('\n');
            string[] header = lines[0].Split('\t');
            for (int i = 1; i < header.Length; i++)
            {
                string cell = header[i].Trim();
                int open = cell.IndexOf('[');
                source.mLanguages.Add(open < 0
                    ? new LanguageData { Name = cell, Code = string.Empty }
                    : new LanguageData { Name = cell.Substring(0, open).Trim(), Code = cell.Substring(open + 1).TrimEnd(']').Trim() });
            }
            for (int l = 1; l < lines.Length; l++)
            {
                string[] cells = lines[l].Split('\t');
                if (cells[0].Trim().Length == 0)
                {
                    continue;
                }
                var term = new TermData { Term = cells[0].Trim(), Languages = new string[source.mLanguages.Count] };
                for (int i = 0; i < term.Languages.Length; i++)
                {
                    term.Languages[i] = i + 1 < cells.Length ? cells[i + 1].Replace("\\n", "\n") : string.Empty;
                }
                source.mTerms.Add(term);
                source._termsByName[term.Term] = term;
            }
            return source;
        }

        public TermData GetTermData(string term) => term != null && _termsByName.TryGetValue(term, out TermData data) ? data : null;

        /// <summary>Index of the language given by name or code, ignoring case; -1 when absent.</summary>
        public int GetLanguageIndex(string languageOrCode)
        {
            return mLanguages.FindIndex(l => string.Equals(l.Name, languageOrCode, StringComparison.OrdinalIgnoreCase)
                || !string.IsNullOrEmpty(l.Code) && string.Equals(l.Code, languageOrCode, StringComparison.OrdinalIgnoreCase));
        }
    }
}
