using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Survival
{
    /// <summary>
    /// Design-time expedition settings: unlock requirements, blocked-panel terms, character
    /// statuses and upgrade data. Only read through getters, never changed at runtime from this
    /// class.
    /// </summary>
    [Serializable]
    public class ExpeditionStaticData
    {
        /// <summary>
        /// Resources required to unlock Expeditions.
        /// </summary>
        [SerializeField]
        [Tooltip("Resources required to unlock Expeditions.")]
        GameResource[] _requiredResources;

        /// <summary>
        /// Items required to unlock Expeditions.
        /// </summary>
        [SerializeField]
        [Tooltip("Items required to unlock Expeditions.")]
        IItem[] _requiredItems;

        /// <summary>
        /// Term containing description for blocked expedition panel content that says that Player is not on the planet.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content that says that Player is not on the planet.")]
        I2.Loc.LocalizedString _blockedPanelNoPlanetTitleTerm;

        /// <summary>
        /// Term containing description for blocked expedition panel content that says that Player is not on the planet.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content that says that Player is not on the planet.")]
        I2.Loc.LocalizedString _blockedPanelNoPlanetDescriptionTerm;

        /// <summary>
        /// Term containing description for blocked expedition panel content for current block reason.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")]
        I2.Loc.LocalizedString _blockedPanelDefaultTitleTerm;

        /// <summary>
        /// Term containing description for blocked expedition panel content for current block reason.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")]
        I2.Loc.LocalizedString _blockedPanelDefaultDescriptionTerm;

        /// <summary>
        /// Term containing description for blocked expedition panel content for current block reason.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")]
        I2.Loc.LocalizedString _blockedPanelOngoingTitleTerm;

        /// <summary>
        /// Term containing description for blocked expedition panel content for current block reason.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")]
        I2.Loc.LocalizedString _blockedPanelOngoingDescriptionTerm;

        /// <summary>
        /// Term containing description for blocked expedition panel content if expedition or suit is currently upgraded.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content if expedition or suit is currently upgraded.")]
        I2.Loc.LocalizedString _blockedPanelUpgradeInProgressTerm;

        /// <summary>
        /// Term containing description for blocked expedition panel content if captain is alone.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content if captain is alone.")]
        I2.Loc.LocalizedString _blockedPanelCaptainAloneTerm;        

        /// <summary>
        /// Status to set for character when it's away on expedition.
        /// </summary>
        [SerializeField]
        [Tooltip("Status to set for character when it's away on expedition.")]
        CharacterStatus _awayOnExpeditionStatus;

        /// <summary>
        /// Status to set for character if it doesn't return from expedition.
        /// </summary>
        [SerializeField]
        [Tooltip("Status to set for character if it doesn't return from expedition.")]
        CharacterStatus _missingOnExpeditionStatus;

        /// <summary>
        /// Display name of the expedition system, kept apart from the blocked-panel terms.
        /// </summary>
        [SerializeField]
        I2.Loc.LocalizedString _name;

        /// <summary>
        /// Highest level the system can reach. ExpeditionSystemLevel in the runtime data is
        /// compared against destination requirements.
        /// </summary>
        [SerializeField]
        int _maxLevel;

        [SerializeField]
        private Sprite _icon;

        /// <summary>
        /// Event raised by the system upgrade.
        /// </summary>
        [SerializeField]
        private RG.Lanterix.EventEditor.SystemEvent _upgradeEvent;

        /// <summary>
        /// Costs for the upgrades, held as crafting operations.
        /// </summary>
        [SerializeField]
        CraftingOperation[] _upgradeCosts;

        /// <summary>
        /// When true, the system can still be crafted or upgraded while an expedition is ongoing.
        /// </summary>
        [SerializeField]
        bool _availableForCraftingDuringExpedition;


        public I2.Loc.LocalizedString BlockedPanelUpgradeInProgressTerm { get => _blockedPanelUpgradeInProgressTerm; }
        public I2.Loc.LocalizedString BlockedPanelCaptainAloneTerm { get => _blockedPanelCaptainAloneTerm; }
        public GameResource[] RequiredResources { get => _requiredResources; }
        public IItem[] RequiredItems { get => _requiredItems; }
        public I2.Loc.LocalizedString BlockedPanelNoPlanetTitleTerm { get => _blockedPanelNoPlanetTitleTerm; }
        public I2.Loc.LocalizedString BlockedPanelNoPlanetDescriptionTerm { get => _blockedPanelNoPlanetDescriptionTerm; }
        public CharacterStatus AwayOnExpeditionStatus { get => _awayOnExpeditionStatus; }
        public CharacterStatus MissingOnExpeditionStatus { get => _missingOnExpeditionStatus; }
        public Sprite Icon { get => _icon; }
        public RG.Lanterix.EventEditor.SystemEvent UpgradeEvent { get => _upgradeEvent; }
        public int MaxLevel { get => _maxLevel; }
        public CraftingOperation[] UpgradeCosts { get => _upgradeCosts; }
        public I2.Loc.LocalizedString BlockedPanelDefaultTitleTerm { get => _blockedPanelDefaultTitleTerm; }
        public I2.Loc.LocalizedString BlockedPanelDefaultDescriptionTerm { get => _blockedPanelDefaultDescriptionTerm; }
        public bool AvailableForCraftingDuringExpedition { get => _availableForCraftingDuringExpedition; }
        public I2.Loc.LocalizedString Name { get => _name; }
        public I2.Loc.LocalizedString BlockedPanelOngoingTitleTerm { get => _blockedPanelOngoingTitleTerm; }
        public I2.Loc.LocalizedString BlockedPanelOngoingDescriptionTerm { get => _blockedPanelOngoingDescriptionTerm; }
    }


    /// <summary>
    /// Mutable expedition state: planned and ongoing expedition data, elapsed days, repair and
    /// level state, and the blocked-panel terms picked for the current block reason.
    /// </summary>
    [Serializable]
    public class ExpeditionRuntimeData
    {
        /// <summary>
        /// Snapshot of one expedition: destination, character and carried items.
        /// </summary>
        [Serializable]
        public class OngoingExpData
        {
            [SerializeField]
            ExpeditionDestination _chosenDestination;

            [SerializeField]
            Character _expeditionCharacter;

            [SerializeField]
            List<IItem> _expeditionItems = new List<IItem>();

            /// <summary>
            /// Shallow copy: the list is new, so adding or removing items on the copy leaves the
            /// source list alone. The items, destination and character are the same shared objects,
            /// so changing their runtime data shows through both copies.
            /// </summary>
            public OngoingExpData Clone()
            {
                OngoingExpData ret = new OngoingExpData();
                ret._expeditionItems = new List<IItem>();
                for (int i = 0; i < _expeditionItems.Count; i++)
                {
                    ret._expeditionItems.Add(_expeditionItems[i]);  // Reference types
                }
                ret._chosenDestination = _chosenDestination;    // Reference type
                ret._expeditionCharacter = _expeditionCharacter;    // Reference type
                return ret;
            }

            public ExpeditionDestination ChosenDestination { get => _chosenDestination; set => _chosenDestination = value; }
            public Character ExpeditionCharacter { get => _expeditionCharacter; set => _expeditionCharacter = value; }
            public List<IItem> ExpeditionItems { get => _expeditionItems; set => _expeditionItems = value; }
        }

        /// <summary>
        /// Is system currently focused by desig ? Sets lamp color to blinking yellow.
        /// </summary>
        [SerializeField]
        [Tooltip("Is system currently focused by desig ? Sets lamp color to blinking yellow.")]
        bool _isFocusedByDesign;

        /// <summary>
        /// Is Expedition System currently active.
        /// </summary>
        [SerializeField]
        [Tooltip("Is Expedition System currently active.")]
        bool _isActive;

        /// <summary>
        /// Is Expedition planned?
        /// </summary>
        [SerializeField]
        [Tooltip("Is Expedition planned?")]
        bool _isPlanned;

        /// <summary>
        /// Is Expedition ongoing?
        /// </summary>
        [SerializeField]
        [Tooltip("Is Expedition ongoing?")]
        bool _isOngoing;

        /// <summary>
        /// Current time spend on expedition.
        /// </summary>
        [SerializeField]
        [Tooltip("Current time spend on expedition.")]
        int _elapsedExpeditionTime;

        /// <summary>
        /// Should expedition system be reactivated?
        /// </summary>
        [SerializeField]
        [Tooltip("Should expedition system be reactivated?")]
        bool _shouldReactivate;

        /// <summary>
        /// Planet Deck from the planet we have landed on.
        /// </summary>
        [SerializeField]
        [Tooltip("Planet Deck from the planet we have landed on.")]
        PlanetDeck _currentPlanetDeck;

        /// <summary>
        /// Data that is set when expedition is set from Survival scene.
        /// </summary>
        [SerializeField]
        [Tooltip("Data that is set when expedition is set from Survival scene.")]
        OngoingExpData _plannedExpeditionData = new OngoingExpData();

        /// <summary>
        /// Data that is set when expedition is sent
        /// </summary>
        [SerializeField]
        [Tooltip("Data that is set when expedition is sent")]
        OngoingExpData _ongoingExpeditionData = new OngoingExpData();

        /// <summary>
        /// Not serialized; it is rebuilt lazily from the planet deck by the ExpeditionDestinations
        /// getter.
        /// </summary>
        [NonSerialized]
        List<ExpeditionDestination> _expeditionDestinations;

        /// <summary>
        /// Is expedition system repaired?
        /// </summary>
        [SerializeField]
        [Tooltip("Is expedition system repaired?")]
        bool _isRepaired = true;

        /// <summary>
        /// Expedition System level.
        /// </summary>
        [SerializeField]
        [Tooltip("Expedition System level.")]
        int _expeditionSystemLevel = 1;

        /// <summary>
        /// Term containing description for blocked expedition panel content for current block reason.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")]
        I2.Loc.LocalizedString _blockedPanelTitleTerm;

        /// <summary>
        /// Term containing description for blocked expedition panel content for current block reason.
        /// </summary>
        [SerializeField]
        [Tooltip("Term containing description for blocked expedition panel content for current block reason.")]
        I2.Loc.LocalizedString _blockedPanelDescriptionTerm;


        /// <summary>
        /// True when at least one live character is not the captain and has no status blocking
        /// expeditions. The captain can never be sent; an empty or captain-only crew gives false.
        /// </summary>
        public bool CanAnyoneGoToExpedition()
        {
            CharacterManager manager = CharacterManager.Instance;
            CharacterList characterList = manager.GetCharacterList();
            List<Character> liveCharacters = characterList.GetLiveCharacters();
            for (int i = 0; i < liveCharacters.Count; i++)
            {
                if(!liveCharacters[i].RuntimeData.IsCaptain && !liveCharacters[i].RuntimeData.HasStatusPreventingGoingOnExpeditions())
                {
                    return true;
                }
            }
            return false;
        }


        public bool IsActive { get => _isActive; set => _isActive = value; }
        public int ExpeditionSystemLevel { get => _expeditionSystemLevel; set => _expeditionSystemLevel = value; }
        public bool IsPlanned { get => _isPlanned; set => _isPlanned = value; }
        public bool IsOngoing { get => _isOngoing; set => _isOngoing = value; }
        public int ElapsedExpeditionTime { get => _elapsedExpeditionTime; set => _elapsedExpeditionTime = value; }
        public bool ShouldReactivate { get => _shouldReactivate; set => _shouldReactivate = value; }
        public PlanetDeck CurrentPlanetDeck { get => _currentPlanetDeck; set => _currentPlanetDeck = value; }
        public OngoingExpData PlannedExpeditionData { get => _plannedExpeditionData; set => _plannedExpeditionData = value; }
        public OngoingExpData OngoingExpeditionData { get => _ongoingExpeditionData; set => _ongoingExpeditionData = value; }
        /// <summary>
        /// Lazily cached from CurrentPlanetDeck on first read. It stays null while no deck is set.
        /// Once cached, it is not refreshed if the deck is later replaced.
        /// </summary>
        public List<ExpeditionDestination> ExpeditionDestinations
        {
            get
            {
                if(_expeditionDestinations == null && _currentPlanetDeck != null)
                {
                    _expeditionDestinations = _currentPlanetDeck.Destinations;
                }
                return _expeditionDestinations;
            }
        }
        public bool IsRepaired { get => _isRepaired; set => _isRepaired = value; }
        public I2.Loc.LocalizedString BlockedPanelTitleTerm { get => _blockedPanelTitleTerm; set => _blockedPanelTitleTerm = value; }
        public I2.Loc.LocalizedString BlockedPanelDescriptionTerm { get => _blockedPanelDescriptionTerm; set => _blockedPanelDescriptionTerm = value; }
        public bool IsFocusedByDesign { get => _isFocusedByDesign; set => _isFocusedByDesign = value; }
    }
}
