/*
 * An asset describing a status a character can carry. It covers display priority, flags for
 * expeditions, drawing on the ship, event selection, rationing and game over for the captain, and
 * lists of remedies and needs the status affects. CharacterNeedParameters ties these assets to
 * need steps and reads PreventsReturnFromExpedition through them. IsVisibleInUI is the only
 * property with a setter, and since it writes to the asset, the change is seen by every holder of
 * it.
 */
using RG.Core;
using RG.Core.Base;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New Status", menuName = "60 Lanterix!/Characters/New Status")]
    public class CharacterStatus : CharacterProperty
    {
        /// <summary>
        /// The Range attribute limits only the inspector; Priority returns whatever is stored.
        /// </summary>
        [Tooltip("The priority of the status in displaying the character.\n" +
            "High proiority of a status will make the char display system\n" +
            "prefer using sprites that represent this status visually.")]
        [Range(0, 100)]
        [SerializeField]
        private int _priority;

        [Tooltip("If set to true, the game will be over\n" +
            "when the captain enters this status")]
        [SerializeField]
        private bool _endsGameIfCaptainHasIt;

        [Tooltip("If set to true, this status will prevent\n" +
            "the character from going on an expedition")]
        [SerializeField]
        private bool _preventsReturnFromExpedition;

        [Tooltip("If set to true, the daily changes of all needs\n" +
            "will be ignored for a character with this status.\n" +
            "This does not affect changes mades by OnPersists events\n" +
            "defined for other statuses!")]
        [SerializeField]
        private bool _ignoresDailyNeedChanges;

        /// <summary>
        /// Needs can be frozen individually through _needsIgnoringAllChanges; this flag and that
        /// list are exposed separately.
        /// </summary>
        [Tooltip("Needs that will have all changes ignored")]
        [SerializeField]
        private bool _ignoresAllNeedChanges;

        [SerializeField]
        private bool _isVisibleInUI;

        /// <summary>
        /// IsPositive and IsNegative are independent flags, so a status may have both or neither.
        /// </summary>
        [SerializeField]
        private bool _isPositive;

        [SerializeField]
        private bool _isNegative;

        [SerializeField]
        private bool _isDead;

        [Tooltip("If set to false, the character will not be drawn in the ship.")]
        [SerializeField]
        private bool _allowsDrawingInShip = true;

        /// <summary>
        /// Defaults to true and is exposed as AllowsGoingOnExpedition.
        /// </summary>
        [Tooltip("If set to true, this status will prevent\n" +
            "the character from going on an expedition")]
        [SerializeField]
        private bool _allowsGoingOnExpedition = true;

        [Tooltip("If set to true, a character with this status\n" +
            "will not be selectable in select character choices.")]
        [SerializeField]
        private bool _allowsSelectionInEventChoice = true;

        [Tooltip("If set to false, the player will not be able\n" +
            "to give the character any remedies (soup, sock, medkit...)\n" +
            "if it has this status.")]
        [SerializeField]
        private bool _allowsRationing = true;

        /// <summary>
        /// This array and the other arrays below start empty rather than null, so their properties
        /// give an empty array on a fresh instance.
        /// </summary>
        [Tooltip("If a character has this status, the player\n" +
            "won't be able to ration these remedies to them.")]
        [SerializeField]
        private IItem[] _disallowedRemedies = new IItem[0];

        [Tooltip("If a character has this status\n"+
            "this remedies will be available to ration.")]
        [SerializeField]
        private IItem[] _remediesRequiringStatus = new IItem[0];

        /// <summary>
        /// Daily changes can be suppressed per need here, or for every need through
        /// _ignoresDailyNeedChanges.
        /// </summary>
        [Tooltip("List of needs that will have their daily changes ignored\n" +
            "if a character has this status.\n" +
            "This does not affect changes mades by OnPersists events\n" +
            "defined for other statuses!")]
        [SerializeField]
        private CharacterNeed[] _needsIgnoringDailyChanges = new CharacterNeed[0];

        [Tooltip("List of needs that cant be changed" +
            "if a character has this status.")]
        [SerializeField]
        private CharacterNeed[] _needsIgnoringAllChanges = new CharacterNeed[0];
        

        /// <summary>
        /// The array properties hand out the stored arrays themselves, so editing their elements
        /// changes this asset's data.
        /// </summary>
        public int Priority { get { return _priority; } }
        public bool EndsGameIfCaptainHasIt { get { return _endsGameIfCaptainHasIt; } }
        public bool AllowsGoingOnExpedition { get { return _allowsGoingOnExpedition; } }
        public bool AllowsSelectionInEventChoice { get { return _allowsSelectionInEventChoice; } }
        public bool IgnoresDailyNeedChanges { get { return _ignoresDailyNeedChanges; } }
        public bool IgnoresAllNeedChanges { get { return _ignoresAllNeedChanges; } }
        public bool AllowsDrawingInShip { get { return _allowsDrawingInShip; } }
        public bool AllowsRationing { get { return _allowsRationing; } }
        public IItem[] DisallowedRemedies { get { return _disallowedRemedies; } }
        public CharacterNeed[] NeedsIgnoringDailyChanges { get { return _needsIgnoringDailyChanges; } }
        public CharacterNeed[] NeedsIgnoringAllChanges { get { return _needsIgnoringAllChanges; } }
        public bool PreventsReturnFromExpedition { get { return _preventsReturnFromExpedition; } }
        public bool IsVisibleInUI
        {
            get { return _isVisibleInUI; }
            set { _isVisibleInUI = value; }
        }
        public bool IsPositive { get { return _isPositive; } }
        public bool IsNegative { get { return _isNegative; } }
        public bool IsDead { get { return _isDead; } }
        public IItem[] RemediesRequiringStatus { get { return _remediesRequiringStatus; } }
    }
}
