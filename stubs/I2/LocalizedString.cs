// Stand-in for I2 Localization's LocalizedString: a term that converts to its translation.
using System;

namespace I2.Loc
{
    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public LocalizedString(string term)
        {
            mTerm = term;
        }

        public bool IsNullOrEmpty() => string.IsNullOrEmpty(mTerm);

        /// <summary>The translation in the current language; the term itself when it has none (null for no term).</summary>
        public override string ToString() => LocalizationManager.TryGetTranslation(mTerm, out string translation) ? translation : mTerm;

        public static implicit operator string(LocalizedString localized) => localized.ToString();

        public static implicit operator LocalizedString(string term) => new LocalizedString(term);
    }
}
