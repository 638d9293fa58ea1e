/*
 * Base for resource event nodes. It supplies shared message texts and caches header styles copied
 * from the framework's plain and bold node boxes with the framework text colour. No texture is set
 * here, so each style keeps the background its box had.
 */
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    public abstract class ResourceNode : EventNode
    {
        /// <summary>
        /// Shared texts for derived nodes that report an unconnected node, an unset resource or an
        /// unset item.
        /// </summary>
        protected const string NODE_IS_NOT_CONNECTED = "Node is not connected";
        protected const string RESOURCE_IS_NOT_SET = "Resource is not set";
        protected const string NOT_SET_ITEM_MESSAGE = "Node has not set any item!";

        private GUIStyle _headerBox;
        private GUIStyle _headerBoxBold;



        protected ResourceNode() { }



        protected override GUIStyle HeaderBox
        {
            get
            {


                // Nothing here sets a background, so if the copied box has none, the style is
                // rebuilt on every read.
                if (_headerBox == null || _headerBox.normal.background == null)
                {

                    _headerBox = new GUIStyle(NodeEditorGUI.nodeBox);
                    _headerBox.normal.textColor = NodeEditorGUI.NE_TextColor;
                }

                return _headerBox;
            }
        }

        protected override GUIStyle HeaderBoxBold
        {
            get
            {
                if (_headerBoxBold == null || _headerBoxBold.normal.background == null)
                {
                    _headerBoxBold = new GUIStyle(NodeEditorGUI.nodeBoxBold);
                    _headerBoxBold.normal.textColor = NodeEditorGUI.NE_TextColor;
                }

                return _headerBoxBold;
            }
        }
    }
}
