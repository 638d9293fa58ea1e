/*
 * Runs end-game sequences as a node canvas. Run starts execution at the node with id GE_StartNode.
 * ExecuteNode finds that node by id and throws NodeNotFoundException, with the canvas name, when
 * it is absent. Otherwise it runs the node directly through ExecuteWithErrorHandling, so the
 * coroutine ends after one step, and any later nodes are run by the nodes themselves.
 */
using System.Collections;
using System.Diagnostics;
using NodeEditorFramework;
using RG.Lanterix.EventEditor;
using RG.Lanterix.NodeEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace RG.Lanterix.EndGameEditor
{
    [NodeCanvasType("End Game Editor/End Game Canvas", "Create new End Game Canvas",
        "New End Game Canvas", "Create new Survival Event")]
    [CreateAssetMenu(menuName = "60 Lanterix!/End Game Editor/New End Game Canvas")]
    public class EndGameCanvas : NodeCanvas
    {
        public EndGameCanvas()
        {

        }

        private void EndGameCanvasGUI()
        {

        }

        public void DrawInfoGUI()
        {

        }

        protected virtual void InfoGUI()
        {

        }

        public virtual IEnumerator Run()
        {
            yield return ExecuteNode("GE_StartNode");
        }
        
        protected IEnumerator ExecuteNode(string nodeId)
        {
            EventNode nextNode = this.FindNodeOfId<EventNode>(nodeId);
            if(nextNode == null)
            {
                throw new NodeNotFoundException(nodeId, name);
            }

            // Runs synchronously before the yield, so everything this call starts happens before
            // Run's enumerator finishes its first MoveNext.
            nextNode.ExecuteWithErrorHandling(this);
            yield break;
        }
    }
}
