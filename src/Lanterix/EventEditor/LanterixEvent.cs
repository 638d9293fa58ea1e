/*
 * Abstract base for event canvases. Run drives a phase machine that subclasses define, one step
 * per call, by executing named nodes of the canvas. Subclasses choose the starting phase, the work
 * for each call (usually ExecuteNode with a fixed node id) and the next phase. Run handles entry
 * from READY and exit at FINISHED around those steps. The canvas also holds named character and
 * item parameters that are read and written by name. It registers with its SaveEvent when enabled,
 * so its phase, or a subclass's larger state, is saved and restored as JSON.
 */
using System;
using System.Collections.Generic;
using RG.Core.Base;
using UnityEngine;
using NodeEditor = NodeEditorFramework.NodeEditor;
using NodeEditorFramework;
using RG.Core.SaveSystem;
using RG.Lanterix.NodeEditor;
using I2.Loc;
using RG.Lanterix.Survival;

namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Base class for event canvases.
    /// </summary>
    public abstract class LanterixEvent : NodeCanvas, ISaveable
    {
        #region CONSTANTS

        private const string EVENT_WAS_INVOKED_WHEN_FINISHED = "Event `{0}` was invoked but it's state was already finished. Are events cleaned up propely after they've finished their execution?";
        #endregion
        
        #region SERIALIZED_FIELDS
        
        [SerializeField]
        protected SaveEvent _saveEvent;
        
        [SerializeField]
        [Tooltip("Displayable name of the event.")]
        private LocalizedString _name = string.Empty;

        [SerializeField]
        [Tooltip("Displayable description of the event.")]
        private LocalizedString _shortDescription = string.Empty;
        
        [SerializeField]
        [Tooltip("List of Character-Type parameters send when event is invoked.")]
        private List<CharacterParameter> _characterParameters;

        [SerializeField]
        [Tooltip("List of Item-Type parameters send when event is invoked.")]
        private List<ItemParameter> _itemParameters;

        #endregion

        #region PROPERTIES

        public SaveEvent SaveEvent
        {
            set { _saveEvent = value; }
            get { return _saveEvent; }
        }
        
        /// <summary>
        /// Only this class and its subclasses write it; Deserialize restores it from saved state.
        /// </summary>
        public ELanterixEventPhase CurrentPhase { get; protected set; }
        
        public LocalizedString Name => _name;
        public LocalizedString ShortDescription => _shortDescription;

        public List<CharacterParameter> CharacterParameters => _characterParameters;

        public List<ItemParameter> ItemParameters => _itemParameters;

        #endregion
        
        #region ISaveable
        /// <summary>
        /// Returned as GuidPrefix by every event canvas.
        /// </summary>
        private const string EVENT_PREFIX = "event";

        #endregion

        #region PUBLIC_METHODS

        public void OnEnable()
        {
            Register();
        }

        private void OnDestroy()
        {
            Unregister();
        }

       

        /// <summary>
        /// Event running scheme.        
        /// READY->[SET_INITIAL_PHASE]->[BEGIN_EVENT]->FinalPhases(PREPARE->ACTION->REPORT->END
        ///                             |------------CALCULATE_PHASE--------------------------
        ///             [RUN]<------<FINISHED>]<--[END_EVENT]        
        /// </summary>
        public void Run()
        {

            // A finished event does not run again: the call only logs a warning. It stays that way
            // until something else changes its phase, such as ResetData.
            if (CurrentPhase == ELanterixEventPhase.FINISHED)
            {
                Debug.LogWarningFormat(EVENT_WAS_INVOKED_WHEN_FINISHED, name);
                return;
            }

            // Only a READY event gets its initial phase and begin hook. Any other phase continues
            // from where the previous call stopped. Example for SurvivalEvent: the first call
            // moves READY to PREPARE and runs the prepare node, leaving ACTION; the next call
            // finds ACTION and skips this block.
            if (CurrentPhase == ELanterixEventPhase.READY)
            {
                SetInitialPhase();
                BeginEvent();
            }

            PreExecute();
            Execute();
            PostExecute();

            // EndEvent runs in the same call in which UpdateCurrentPhase reached FINISHED. A later
            // call would stop at the first check, so EndEvent cannot run then.
            UpdateCurrentPhase();


            if (CurrentPhase == ELanterixEventPhase.FINISHED)
            {
                EndEvent();
            }

        }

        /// <summary>
        /// Looks up the node by id on this canvas. A missing node throws NodeNotFoundException with
        /// the id and the canvas name instead of being skipped. The node itself runs through
        /// ExecuteWithErrorHandling.
        /// </summary>
        protected void ExecuteNode(string nodeId)
        {
            EventNode node = FindNodeOfId<EventNode>(nodeId);
            if (node == null)
            {
                throw new NodeNotFoundException(nodeId, name);
            }
            node.ExecuteWithErrorHandling(this);
        }

        /// <summary>
        /// Linear search that returns the first parameter with the given name. A name with no match
        /// throws LanterixEventParameterNotFoundException rather than returning null.
        /// </summary>
        public Character GetCharacterParameterByName(string parameterName)
        {
            for (var i = 0; i < _characterParameters.Count; i++)
            {
                if (_characterParameters[i].Name == parameterName)
                {
                    return _characterParameters[i].Character;
                }
            }

            throw new LanterixEventParameterNotFoundException(this, parameterName);
        }

        /// <summary>
        /// Unlike the getter, the loop does not stop at a match: every parameter with that name
        /// receives the character. The exception is thrown only when no parameter matched.
        /// </summary>
        public void SetCharacterParameterByName(string parameterName, Character character)
        {
            bool isParameterFound = false;
            
            for (var i = 0; i < _characterParameters.Count; i++)
            {
                if (_characterParameters[i].Name == parameterName)
                {
                    isParameterFound = true;
                    _characterParameters[i].Character = character;
                }
            }

            if (!isParameterFound)
            {
                throw new LanterixEventParameterNotFoundException(this, parameterName);
            }
        }

        /// <summary>
        /// Same lookup rules as the character getter, applied to the item list.
        /// </summary>
        public IItem GetItemParameterByName(string parameterName)
        {
            for (var i = 0; i < _itemParameters.Count; i++)
            {
                if (_itemParameters[i].Name == parameterName)
                {
                    return _itemParameters[i].Item;
                }
            }

            throw new LanterixEventParameterNotFoundException(this, parameterName);
        }

        /// <summary>
        /// Same rules as SetCharacterParameterByName: every matching entry is updated.
        /// </summary>
        public void SetItemParameterByName(string parameterName, IItem item)
        {
            bool isParameterFound = false;
            
            for (var i = 0; i < _itemParameters.Count; i++)
            {
                if (_itemParameters[i].Name == parameterName)
                {
                    isParameterFound = true;
                    _itemParameters[i].Item = item;
                }
            }
            
            if (!isParameterFound)
            {
                throw new LanterixEventParameterNotFoundException(this, parameterName);
            }
        }

        /// <summary>
        /// Checks character names first, then item names, and returns true if either list holds the
        /// name. Both lists are dereferenced, so a null list throws.
        /// </summary>
        public bool ContainsParameter(string parameterName)
        {
            for (int i = 0; i < _characterParameters.Count; i++)
            {
                if (_characterParameters[i].Name == parameterName)
                {
                    return true;
                }
            }
            
            for (int i = 0; i < _itemParameters.Count; i++)
            {
                if (_itemParameters[i].Name == parameterName)
                {
                    return true;
                }
            }

            return false;
        }

        
        #endregion

        #region VIRTUAL_METHODS

        protected virtual void BeginEvent()
        {
        }

        protected virtual void PreExecute()
        {
        }

        protected virtual void PostExecute()
        {
        }

        protected virtual void EndEvent()
        {
        }

        public void DrawInfoGUI()
        {
        }

        #endregion

        #region PRIVATE_METHODS

        private void ParsecEventGUI()
        {
        }

        #endregion
        
        #region VIRTUAL_METHODS

        protected virtual void InfoGUI()
        {
        }

        #endregion
        
        #region ISaveable
        /// <summary>
        /// The base saved state is only the current phase. Subclasses with more state override
        /// Serialize and Deserialize together.
        /// </summary>
        public virtual string Serialize()
        {
            StandardEventStatusCurrentWrapper wrapper = new StandardEventStatusCurrentWrapper
            {
                CurrentPhase = CurrentPhase
            };

            return JsonUtility.ToJson(wrapper);
        }
        
        public virtual void Deserialize(string jsonData)
        {
            StandardEventStatusCurrentWrapper wrapper = JsonUtility.FromJson<StandardEventStatusCurrentWrapper>(jsonData);

            CurrentPhase = wrapper.CurrentPhase;
        }

        public void Register()
        {
            // Uses Unity's object truthiness, so an unassigned or destroyed SaveEvent skips
            // registration.
            if (_saveEvent)
            {
                _saveEvent.RegisterListener(this);
            }
        }

        public void Unregister()
        {
            if (_saveEvent)
            {
                _saveEvent.UnregisterListener(this);
            }
        }

        public string ID
        {
            get { return Guid; }
        }

        #endregion
        
        
        #region NODE_EDITOR_METHODS
        public override string GuidPrefix
        {
            get { return EVENT_PREFIX; }
        }
        #endregion

        #region ABSTRACT METHODS

        /// <summary>
        /// Called by Run only when the phase is READY. It has to set the phase for the first step.
        /// </summary>
        protected abstract void SetInitialPhase();

        /// <summary>
        /// Called after each step to choose the next phase. Choosing FINISHED triggers EndEvent and
        /// makes later Run calls return early.
        /// </summary>
        protected abstract void UpdateCurrentPhase();

        protected abstract void Execute();

        /// <summary>
        /// Each subclass restores its own starting phase and state here.
        /// </summary>
        public abstract void ResetData();

        #endregion
    }
}
