// Stand-in for I2 Localization's Localize component: puts its term's translation into the text of a component beside it.
using System.Reflection;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        /// <summary>The term; when empty, the target's text is taken as the term.</summary>
        public string mTerm;

        private string _term, _translation, _language;

        private void OnEnable()
        {
            OnLocalize(true);
        }

        /// <summary>Translates into the first component of the object with a string text property; unknown terms leave it unchanged.</summary>
        public void OnLocalize(bool force = false)
        {
            foreach (Component component in GetComponents<Component>())
            {
                PropertyInfo text = component.GetType().GetProperty("text", typeof(string));
                if (text == null || !text.CanRead || !text.CanWrite)
                {
                    continue;
                }
                string current = (string)text.GetValue(component);
                string term = !string.IsNullOrEmpty(mTerm) ? mTerm : current == _translation && _term != null ? _term : current;
                if (!force && term == _term && current == _translation && _language == LocalizationManager.CurrentLanguage)
                {
                    return;
                }
                if (LocalizationManager.TryGetTranslation(term, out string translation))
                {
                    text.SetValue(component, translation);
                    _term = term;
                    _translation = translation;
                    _language = LocalizationManager.CurrentLanguage;
                }
                return;
            }
        }
    }
}
