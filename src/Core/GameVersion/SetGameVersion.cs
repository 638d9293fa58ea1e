/*
 * Shows the GameVersion asset's text on a TextMeshPro label in debug builds only.
 */
using UnityEngine;
using TMPro;

namespace RG.Core.GameVersion
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class SetGameVersion : MonoBehaviour
    {
        [SerializeField]
        private GameVersion GameVersion;
        private TextMeshProUGUI _text;

        private void Awake()
        {
            // Outside debug builds the object is deactivated here, so Start never runs and the
            // label is never filled.
            gameObject.SetActive(Debug.isDebugBuild);
            _text = GetComponent<TextMeshProUGUI>();
        }

        // Use this for initialization
        void Start()
        {
            _text.text = GameVersion.ToString();
        }
    }
}
