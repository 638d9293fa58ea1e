/*
 * Text slot on the end-game screen: EndOfGameViewManager stores it under its textId, and SetText
 * writes into the linked label.
 */
using RG.Lanterix.EndGameEditor;
using TMPro;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    public class EndGameTextController : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _textMesh;
        public EndGameTextId textId;

        public void SetText(string text)
        {
            _textMesh.text = text;
        }
    }
}
