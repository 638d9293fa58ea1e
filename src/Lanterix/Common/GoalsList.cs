/*
 * Editor-created asset holding a serialized list of Goal references; the Goals property hands out
 * the list itself, so callers can change its contents.
 */
using UnityEngine;
using System.Collections.Generic;
using RG.Core;
using RG.Core.Base;
using RG.Lanterix.GoalEditor;

namespace RG.Lanterix.Common
{
    [CreateAssetMenu(fileName = "New Goals List", menuName = "60 Lanterix!/Goal Editor/Goals List")]
    public class GoalsList : RGScriptableObject
    {
        [Tooltip("Start goals")]
        [SerializeField]
        private List<Goal> _goals;

        public List<Goal> Goals
        {
            get { return _goals; }
        }
    }
}
