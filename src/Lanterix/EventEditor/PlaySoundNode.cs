/*
 * Legacy flow node that plays an FMOD event with the configured pitch, pan, volume and an optional
 * delay, then passes flow straight on. Execute hands the PlaySound enumerator to
 * GameManager.PlaySoundInvoke. Because PlaySound is an iterator, none of its body runs until that
 * enumerator is advanced. Execute itself never waits on the enumerator, so the next node runs
 * right away.
 */
using FMOD.Studio;
using FMODUnity;
using NodeEditorFramework;
using RG.Lanterix.Common;
using System.Collections;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [System.Serializable]
    [Node(true, "Legacy/Play Sound", new System.Type[]
     {
        typeof(SurvivalEvent),
        typeof(SystemEvent),
        typeof(NodeFunction),
        typeof(SystemStatusEvent),
        typeof(ReportEvent),
        typeof(ExpeditionEvent),
        typeof(EndGameEditor.EndGameCanvas)
     })]
    public class PlaySoundNode : FlowNode
    {
        private const int INTPUT_IN_INDEX = 0;
        private const int OUTTPUT_IN_INDEX = 0;

        private const string NODE_NAME = "Play Sound";

        public const string ID = "EE_PlaySoundNode";

        // EventRef gives this path string the FMOD event picker in the Unity inspector.
        [EventRef]
        [SerializeField]
        private string _event;

        // Sent to the event as its Pan parameter. The Range attribute limits inspector input to
        // -1..1.
        [SerializeField]
        [Range(-1f, 1f)]
        private float _pan;

        [SerializeField]
        [Range(-1f, 1f)]
        private float _pitch;

        // Delay in whole seconds, applied only when _offsetCheck is set.
        [SerializeField]
        private int _offset;

        [SerializeField]
        private bool _offsetCheck;

        // Passed to setVolume, with a default of 0.5 and inspector range 0..1.
        [SerializeField]
        [Range(0f, 1f)]
        private float _volume = 0.5f;

        private const string ERROR_INFO = "No event selected.";
        private const string WARNING_INFO = "No offeset time was set.";

        // These are looked up by name among the FMOD event's parameters, so they must match the
        // names defined on the event.
        private const string VALUE_PITCH = "Pitch";
        private const string VALUE_PAN = "Pan";

        public override string GetID
        {
            get { return ID; }
        }

        public override Node Create(Vector2 pos)
        {
            PlaySoundNode node = (PlaySoundNode)ScriptableObject.CreateInstance(typeof(PlaySoundNode));
            node.rect = new Rect(pos.x, pos.y, 310, 270);

            node.name = NODE_NAME;

            // Uses CreateInput for the flow input, where PlaySoundNodeV2 uses CreateMutliInput.
            node.CreateInput(INPUT_IN_NAME, EventEditorData.ACTIONS_ID);
            node.CreateOutput(OUTPUT_OUT_NAME, EventEditorData.ACTIONS_ID);

            return node;
        }

        public override Node Duplicate(Vector2 pos)
        {
            PlaySoundNode node = (PlaySoundNode)Create(rect.position + new Vector2(20, 20));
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
            // A fresh instance is created on each run, so overlapping executions play
            // independently.
            EventInstance playEvent = RuntimeManager.CreateInstance(_event);
            playEvent.setParameterValue(VALUE_PITCH, _pitch);
            playEvent.setParameterValue(VALUE_PAN, _pan);
            playEvent.setVolume(_volume);
            if (_offsetCheck)
            {
                // WaitForSeconds counts scaled time, so the delay stretches or stalls with
                // Time.timeScale.
                yield return new WaitForSeconds(_offset);
                playEvent.start();
                // This yields one more frame before the release call below.
                yield return null;
            }
            else
            {
                playEvent.start();
            }
            // FMOD's release frees the instance once it has stopped, so a started sound still
            // plays to its end.
            playEvent.release();
        }

        public override void Execute(NodeCanvas canvas)
        {
            // Only the enumerator is created here. The event instance is made when the enumerator
            // is first advanced.
            GameManager.Instance.PlaySoundInvoke(PlaySound());

            CheckAreAllFlowOutputsConnected();

            // Flow passes on synchronously, right after the enumerator is handed off.
            Outputs[OUTTPUT_IN_INDEX].GetCustomNodeAcrossConnection<NodeEditor.LanterixNode>().ExecuteWithErrorHandling(canvas);
        }
    }
}
