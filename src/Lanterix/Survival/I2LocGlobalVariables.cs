/*
 * Supplies I2 Localization parameter values, currently only RANDOMIZE parameters that pick one of
 * several options at random, and registers itself with the LocalizationManager for as long as it
 * exists.
 */
using GamepadInput;
using I2.Loc;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class I2LocGlobalVariables : MonoBehaviour, ILocalizationParamsManager
    {
        const string RANDOMIZE_PARAMETER = "RANDOMIZE";

        private void Awake()
        {
            if (!LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Add(this);
                // Relocalizes everything once at registration so texts that use these parameters
                // update.
                LocalizationManager.LocalizeAll(true);
            }
        }

        void OnDestroy()
        {
            if (LocalizationManager.ParamManagers.Contains(this))
            {
                LocalizationManager.ParamManagers.Remove(this);
            }
        }

        public string GetParameterValue(string param)
        {
            if (param.StartsWith(RANDOMIZE_PARAMETER))
            {
                // For "RANDOMIZE|a/b/c" this yields "a/b/c"; with no "|" present, IndexOf returns
                // -1 and the whole parameter string is split.
                string values = param.Substring(param.IndexOf("|", System.StringComparison.Ordinal)+1);

                // Randomize a selection
                string[] results = values.Split('/');
                // The integer overload excludes the upper bound, so each of the n options is
                // equally likely.
                int randomSelection = Random.Range(0, results.Length);
                return results[randomSelection];
            }
            // Null means this manager provides no value for the parameter.
            return null;
        }
    }
}
