/*
 * Maps language codes to localized display names; the first entry whose code matches exactly wins.
 */
using UnityEngine;
using I2.Loc;
using System;

namespace RG.Lanterix.Menu {
[CreateAssetMenu(fileName = "Settings", menuName = "RGCore/LanguageTranslations")]
public class LanguagesTranslations : ScriptableObject
{
    [SerializeField]
    LanguageCodeTranslates[] langCodeTranslates;

    public string GetLangTranslation(string langCode)
    {
        foreach (LanguageCodeTranslates lct in langCodeTranslates)
        {
            if (lct.LangCode.Equals(langCode))
            {
                // The LocalizedString is returned through its implicit conversion to string.
                return lct.translation;
            }
        }
        // An unknown code logs an error and yields an empty string.
        Debug.LogError("Lang code not found for language " + langCode);
        return string.Empty;
    }
}


[Serializable]
internal class LanguageCodeTranslates
{
    public string LangCode;
    public LocalizedString translation;
}
}
