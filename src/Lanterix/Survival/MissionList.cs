/*
 * Asset that holds an editor-set list of missions; Missions returns that same list object, so
 * changes made through it alter the asset's list.
 */
using RG.Core.Base;

using System.Collections.Generic;

using UnityEngine;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Missions/New Missions List")]
    public class MissionList : RGScriptableObject
    {
        [SerializeField]
        private List<Mission> _missions;

        public List<Mission> Missions
        {
            get
            {
                return _missions;
            }
        }
    }

}
