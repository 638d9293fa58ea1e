/*
 * Keeps a scene asset reference beside its name, so the name can be passed wherever a string is
 * expected. Validate copies the asset's current name into the stored name.
 */
using System;
using UnityEngine;
using Rewired;

namespace RG.Lanterix.Scavenge
{
    [Serializable]
    public class SceneField
    {
        [SerializeField]
        private UnityEngine.Object m_SceneAsset;

        [SerializeField]
        private string m_SceneName = string.Empty;
        public string SceneName
        {
            get {
                return m_SceneName; }
        }

        // makes it work with the existing Unity methods (LoadLevel/LoadScene)
        public static implicit operator string(SceneField sceneField)
        {
            return sceneField.SceneName;
        }

        /// <summary>
        /// Returns true only when it had to overwrite the stored name after a mismatch, and then
        /// logs a warning with both names.
        /// </summary>
        public bool Validate()
        {
            if (m_SceneName != m_SceneAsset.name)
            {
                Debug.LogWarning("Scena z inna nazwa " + m_SceneName + " vs " + m_SceneAsset.name);
                m_SceneName = m_SceneAsset.name;
                return true;
            }

            return false;
        }
    }
}
