/*
 * Asset used as a key for end-game text slots. It is compared by its _id string rather than by
 * reference, so two assets with the same id count as equal and hash alike.
 */
using System;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [Serializable]
    [CreateAssetMenu(menuName = "60 Lanterix!/End Game Editor/End Game Text Id", fileName = "New Text Id")]
    public class EndGameTextId : ScriptableObject
    {
        [SerializeField]
        [Tooltip("Unique Id of this scriptable object")]
        private string _id;
        public string Id { get { return _id; } }

        /// <summary>
        /// _id must be set, since both Equals and GetHashCode call methods on it.
        /// </summary>
        public override bool Equals(object other)
        {
            EndGameTextId obj = other as EndGameTextId;
            if(obj != null)
            {
                return _id.Equals(obj.Id);
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }
    }
}
