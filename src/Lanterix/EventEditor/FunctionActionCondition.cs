/*
 * Hands each hook of an action condition to a node-editor function: each hook runs its assigned
 * NodeFunction. An unset function counts as selectable for CanSelect and does nothing for the
 * other two hooks.
 */
using NodeEditorFramework;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [CreateAssetMenu(fileName = "New Function Action Condition", menuName = "60 Lanterix!/Event Editor/Action Conditions/New Function Action Condition")]
    public class FunctionActionCondition : BaseActionCondition
    {
        [SerializeField]
        private NodeFunction _canSelect;

        [SerializeField]
        private NodeFunction _onSelect;
        
        [SerializeField]
        private NodeFunction _onDeselect;

        public override bool CanSelect()
        {
            if (_canSelect == null)
            {
                return true;
            }

            // Uses the first output whose connection type is "Bool". The function is executed with
            // a null canvas, and then that output's RuntimeValue is unboxed, so it must hold a
            // bool.
            for (int i = 0; i < _canSelect.Outputs.Length; i++)
            {
                if (_canSelect.Outputs[i].ConnectionTypeId.Equals("Bool"))
                {
                    _canSelect.Execute(null);
                    return (bool) _canSelect.Outputs[i].RuntimeValue;
                }
            }

            // Reached only when the function has no Bool output at all.
            throw new UnityException(string.Format("There is no bool output in {0} function used by {1} Action Condition", _canSelect.name, name));
        }

        public override void OnSelect()
        {
            if (_onSelect != null)
            {
                _onSelect.Execute(null);
            }
        }

        public override void OnDeselect()
        {
            if (_onDeselect != null)
            {
                _onDeselect.Execute(null);
            }
        }
    }
}
