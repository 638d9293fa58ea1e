/*
 * Flow node that plays an FMOD event with pitch, pan, volume and an optional whole-second delay,
 * then passes flow on. It differs from PlaySoundNode in two ways: its flow input is created with
 * CreateMutliInput, and it releases the event instance straight after starting it on both paths.
 * Execute only creates the PlaySound enumerator and gives it to GameManager.PlaySoundInvoke. It
 * then continues to the connected output node without iterating the enumerator.
 */
using FMOD.Studio;
using FMODUnity;
using NodeEditorFramework;
using RG.Lanterix.Common;
using System.Collections;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Updated Play Sound Node with multi flow input.
    /// </summary>
    [System.Serializable]
    [Node(false, "Utility Nodes/Play Sound Node", new System.Type[]
     {
        typeof(SurvivalEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ReportEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas)
     })]
    public class PlaySoundNodeV2 : FlowNode
    {
        private const int INTPUT_IN_INDEX = 0;
        private const int OUTTPUT_IN_INDEX = 0;

        private const string NODE_NAME = "Play Sound";

        public const string ID = "EE_PlaySoundNodeV2";

        // The event path is chosen with the FMOD inspector picker that EventRef provides.
        [EventRef]
        [SerializeField]
        private string _event;

        // Pan and pitch are forwarded as named event parameters, each limited to -1..1 in the
        // inspector.
        [SerializeField]
        [Range(-1f, 1f)]
        private float _pan;

        [SerializeField]
        [Range(-1f, 1f)]
        private float _pitch;

        // Delay in whole seconds. _offsetCheck decides whether it applies, so an offset of 0 with
        // the check set still goes through the WaitForSeconds path.
        [SerializeField]
        private int _offset;

        [SerializeField]
        private bool _offsetCheck;

        [SerializeField]
        [Range(0f, 1f)]
        private float _volume = 0.5f;

        private const string ERROR_INFO = "No event selected.";
        private const string WARNING_INFO = "No offeset time was set.";

        private const string VALUE_PITCH = "Pitch";
        private const string VALUE_PAN = "Pan";

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            PlaySoundNodeV2 node = (PlaySoundNodeV2)ScriptableObject.CreateInstance(typeof(PlaySoundNodeV2));
            node.rect = new Rect(pos.x, pos.y, 310, 270);

            node.name = NODE_NAME;

            // A multi input, so several flow connections can lead into this node.
            node.CreateMutliInput(INPUT_IN_NAME, EventEditorData.ACTIONS_ID);
            node.CreateOutput(OUTPUT_OUT_NAME, EventEditorData.ACTIONS_ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            PlaySoundNodeV2 node = (PlaySoundNodeV2)Create(rect.position + new Vector2(20, 20));
            node._event = _event;
            node._volume = _volume;
            node._pan = _pan;
            node._pitch = _pitch;
            node._offset = _offset;
            node._offsetCheck = _offsetCheck;
            return node;
        }

        protected override void NodeEnable() { }

        protected override void NodeGUI() { }

        protected override void OnNodeValidate() { }

        public IEnumerator PlaySound()
        {
            // Created when the enumerator is first advanced, not when Execute runs.
            EventInstance playEvent = RuntimeManager.CreateInstance(_event);
            playEvent.setParameterValue(VALUE_PITCH, _pitch);
            playEvent.setParameterValue(VALUE_PAN, _pan);
            // Volume ranges 0..1 and defaults to 0.5.
            playEvent.setVolume(_volume);
            if (_offsetCheck)
            {
                yield return new WaitForSeconds(_offset);
                // Release follows start on each path. FMOD keeps a released instance alive until
                // it finishes playing.
                playEvent.start();
                playEvent.release();
                // One more frame is yielded after release, and then the coroutine ends.
                yield return null;
            }
            else
            {
                playEvent.start();
                playEvent.release();
            }
        }

        public override void Execute(NodeCanvas canvas)
        {
            // PlaySoundInvoke receives the enumerator. This method never advances it.
            GameManager.Instance.PlaySoundInvoke(PlaySound());

            // Checked before Out is followed across its connection and the next node is executed.
            CheckAreAllFlowOutputsConnected();

            Outputs[OUTTPUT_IN_INDEX].GetCustomNodeAcrossConnection<NodeEditor.LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
