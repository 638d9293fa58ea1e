/*
 * Runs one selectable choice card in the event view. One of the SetCurrentChoiceType overloads
 * fills the card with an item, resource, character, action condition, attribute or plain choice
 * type, sets its sprite and makes it visible, and DisableCard switches it off. The stored choice
 * type decides what Lock, Unlock and RefreshCard act on: items and characters lock themselves,
 * resources lock through PlayerResources, and action conditions get select and deselect calls.
 * RefreshCard asks the owning ChoiceCardsController for the current pick, so a resource card can
 * allow for what the picked card already holds. Show and Hide drive the animator's "Visible" flag,
 * and OnEnable reapplies that state whenever the object is activated.
 */
using RG.Lanterix.EventEditor;
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
    public class ChoiceCardController : MonoBehaviour
    {
        [SerializeField] [Tooltip("Image Renderer that will display sprite of the choice e.g. Item sprite or Character sprite.")]
        private Image _imageRenderer;
        [SerializeField] [Tooltip("Animator Controller for Show/Hide/Set Disabled card states.")]
        private Animator _animatorController;
        [SerializeField] [FormerlySerializedAs("_button")] [Tooltip("Button to choose specific item")]
        private Selectable _selectable;
        /// <summary>
        /// Used only by RESOURCE cards with _useResource set, to check, lock and unlock the card's
        /// GameResource.
        /// </summary>
        [SerializeField] private PlayerResources _playerResources;
        /// <summary>
        /// Set per card in the inspector and returned unchanged by GetCardId.
        /// </summary>
        [SerializeField] private int _cardId;
        /// <summary>
        /// The owning controller. RefreshCard reads from it which card is currently picked.
        /// </summary>
        [SerializeField] private ChoiceCardsController _choiceCardsController;
        /// <summary>
        /// Decides which of the fields below Lock, Unlock and RefreshCard use. Only the
        /// SetCurrentChoiceType overloads change it.
        /// </summary>
        private EPlayerChoice _choiceType;
        private IItem _item;
        private GameResource _gameResource;
        /// <summary>
        /// When false, a RESOURCE card is shown but never locks, unlocks or checks PlayerResources,
        /// and RefreshCard leaves it interactable.
        /// </summary>
        private bool _useResource;
        private Character _character;
        private BaseActionCondition _actionCondition;
        private CharacterAttribute _characterAttribute;

        public bool Visible { get; set; }

        public Character Character => _character;

        public IItem Item => _item;

        public GameResource GameResource => _gameResource;

        public bool Interactable
        {
            get { return _selectable.interactable; }
            set { _selectable.interactable = value; }
        }

        public bool UseResource => _useResource;

        /// <summary>
        /// Every SetCurrentChoiceType overload sets this and DisableCard clears it.
        /// ChoiceCardsController.SetCurrentChoice skips cards where it is false.
        /// </summary>
        public bool Enabled { get; private set; }

        public BaseActionCondition ActionCondition => _actionCondition;

        /// <summary>
        /// Runs when the object is activated, including from SetActive(true) in the setup methods.
        /// A card not marked Visible snaps to the hidden animator state without animating;
        /// otherwise it animates in.
        /// </summary>
        private void OnEnable()
        {
            if (!Visible)
            {
                Hide(false);
                return;
            }

            Show(true);
        }

        public void RefreshCard()
        {
            if (_choiceType == EPlayerChoice.ITEM)
            {
                // An item card can be picked only if the item is lockable and its runtime data
                // marks it available.
                _selectable.interactable = _item.IsLockable() && _item.BaseRuntimeData.IsAvailable;
                return;
            }

            if (_choiceType == EPlayerChoice.CHARACTER)
            {
                // A character card needs a lockable character with no status that keeps it out of
                // event choices.
                _selectable.interactable = _character.CanLock() && !_character.RuntimeData.HasStatusPreventingSelectionInEventChoices();
                return;
            }

            if (_choiceType == EPlayerChoice.RESOURCE && _useResource)
            {
                // Read through the controller because the picked card may hold the same resource.
                // When Unlock calls this method, _currentChoice still points at the card being
                // released.
                var current = _choiceCardsController.GetPlayerChoice();
                if (current != null)
                {
                    var playerChoice = current.GameResource;
                    if (playerChoice != null)
                    {
                        // If the picked card holds the same resource, only the difference is
                        // checked. For example, a card for 5 while the picked card holds 3 asks
                        // CanLock for 5 − 3 = 2. A different resource is checked at its full
                        // amount.
                        _selectable.interactable = _gameResource.Resource != playerChoice.Resource ? _playerResources.CanLock(_gameResource) : _playerResources.CanLock(_gameResource.Resource, _gameResource.Amount - playerChoice.Amount);
                    }
                    else
                    {
                        _selectable.interactable = _playerResources.CanLock(_gameResource);
                    }
                }
                else
                {
                    _selectable.interactable = _playerResources.CanLock(_gameResource);
                }

                return;
            }

            if (_choiceType == EPlayerChoice.SPRITE)
            {
                _selectable.interactable = _actionCondition.CanSelect();
                return;
            }

            // YES, NO, NO_CHOICE, ATTRIBUTE and RESOURCE cards without _useResource have nothing
            // to lock, so they stay interactable.
            _selectable.interactable = true;
        }

        /// <summary>
        /// Claims what the card stands for. ChoiceCardsController calls it right after making this
        /// card the current pick. Types without a branch, such as YES or ATTRIBUTE, do nothing
        /// here.
        /// </summary>
        public void Lock()
        {
            if (_choiceType == EPlayerChoice.ITEM)
            {
                _item.Lock();
                return;
            }

            if (_choiceType == EPlayerChoice.CHARACTER)
            {
                _character.Lock();
                return;
            }

            if (_choiceType == EPlayerChoice.RESOURCE && _useResource)
            {
                _playerResources.Lock(_gameResource);
                return;
            }

            if (_choiceType == EPlayerChoice.SPRITE)
            {
                _actionCondition.OnSelect();
            }
        }

        /// <summary>
        /// Releases what Lock claimed, using the same per-type rules, including the _useResource
        /// condition for resources.
        /// </summary>
        public void Unlock()
        {
            if (_choiceType == EPlayerChoice.ITEM)
            {
                _item.Unlock();
            }
            else if (_choiceType == EPlayerChoice.CHARACTER)
            {
                _character.Unlock();
            }
            else if (_choiceType == EPlayerChoice.RESOURCE && _useResource)
            {
                _playerResources.Unlock(_gameResource);
            }
            else if (_choiceType == EPlayerChoice.SPRITE)
            {
                _actionCondition.OnDeselect();
            }
            // Recomputed after the release so the card's interactable state reflects the freed
            // item, character or resource.
            RefreshCard();
        }

        /// <summary>
        /// Leaves Visible false, so if anything other than a setup method reactivates the object,
        /// OnEnable keeps it hidden.
        /// </summary>
        public void DisableCard()
        {
            Visible = false;
            Enabled = false;
            _imageRenderer.enabled = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Each overload sets Visible and Enabled before SetActive(true), so OnEnable animates the
        /// card in instead of hiding it. Fields from an earlier type are left as they were.
        /// </summary>
        public void SetCurrentChoiceType(IItem item)
        {
            Visible = true;
            Enabled = true;
            _choiceType = EPlayerChoice.ITEM;
            _item = item;
            gameObject.SetActive(true);
            _imageRenderer.enabled = true;
            _imageRenderer.sprite = item.BaseStaticData.IconJournal;
        }
        
        /// <summary>
        /// useResource is kept for Lock, Unlock and RefreshCard. The icon comes from the resource
        /// definition, not the amount.
        /// </summary>
        public void SetCurrentChoiceType(GameResource resource, bool useResource)
        {
            Visible = true;
            Enabled = true;
            _choiceType = EPlayerChoice.RESOURCE;
            _gameResource = resource;
            _useResource = useResource;
            gameObject.SetActive(true);
            _imageRenderer.enabled = true;
            _imageRenderer.sprite = resource.Resource.Icon;
        }

        public void SetCurrentChoiceType(Character character)
        {
            Visible = true;
            Enabled = true;
            _choiceType = EPlayerChoice.CHARACTER;
            _character = character;
            gameObject.SetActive(true);
            _imageRenderer.enabled = true;
            _imageRenderer.sprite = character.StaticData.Icons.JournalIcon;
        }
        
        public void SetCurrentChoiceType(BaseActionCondition actionCondition)
        {
            Visible = true;
            Enabled = true;
            _choiceType = EPlayerChoice.SPRITE;
            _actionCondition = actionCondition;
            gameObject.SetActive(true);
            _imageRenderer.enabled = true;
            _imageRenderer.sprite = _actionCondition.Sprite;
        }
        
        public void SetCurrentChoiceType(CharacterAttribute characterAttribute, Character character)
        {
            Visible = true;
            Enabled = true;
            _choiceType = EPlayerChoice.ATTRIBUTE;
            _characterAttribute = characterAttribute;
            _character = character;
            gameObject.SetActive(true);
            _imageRenderer.enabled = true;
            // With no character, the icon is the team icon for the level matching the team's
            // combined value for this attribute id. With a character, it is the icon for that
            // character's own level of the attribute.
            if (character == null)
            {
                _imageRenderer.sprite = _characterAttribute.GetAttributeLevel(CharacterAttribute.CalculateTeamAttributeValue(_characterAttribute.Id)).TeamIcon;
            }
            else
            {
                var attribute = character.RuntimeData.GetAttributeByObject(characterAttribute);
                _imageRenderer.sprite = _characterAttribute.GetAttributeLevel(attribute.Value).Icon;
            }
        }
        
        /// <summary>
        /// For choice types that carry no data, such as YES, NO or NO_CHOICE. The four types that
        /// need data throw a UnityException.
        /// </summary>
        public void SetCurrentChoiceType(EPlayerChoice choice, Sprite sprite = null)
        {
            Visible = true;
            Enabled = true;
            if (choice == EPlayerChoice.ITEM)
            {
                throw new UnityException("You should use SetCurrentChoice(Item item) method.");
            }
            if (choice == EPlayerChoice.CHARACTER)
            {
                throw new UnityException("You should use SetCurrentChoice(Character character) method.");
            }
            if (choice == EPlayerChoice.ATTRIBUTE)
            {
                throw new UnityException("You should use SetCurrentChoice(CharacterAttribute characterAttribute) method.");
            }
            if (choice == EPlayerChoice.RESOURCE)
            {
                throw new UnityException("You should use SetCurrentChoice(GameResource resource) method.");
            }
            _choiceType = choice;
            gameObject.SetActive(true);
            _imageRenderer.enabled = true;
            // A null sprite keeps whatever sprite the card showed before.
            if (sprite != null)
            {
                _imageRenderer.sprite = sprite;
            }
        }
        

        /// <summary>
        /// These getters throw only when the field was never set. Fields are not cleared when the
        /// card is given another type, so check GetChoiceType to know which value belongs to the
        /// current choice.
        /// </summary>
        public IItem GetItemValue()
        {
            if (_item == null)
            {
                throw new UnityException("This choice item is null. Are you sure this card is ITEM type?");
            }
            return _item;
        }
        
        public int GetCardId() => _cardId;

        public GameResource GetResourceValue()
        {
            if (_gameResource == null)
            {
                throw new UnityException("This choice resource is null. Are you sure this card is RESOURCE type?");
            }
            return _gameResource;
        }

        public Character GetCharacterValue()
        {
            if (_character == null)
            {
                throw new UnityException("This choice character is null. Are you sure this card is CHARACTER type?");
            }
            return _character;
        }
        
        public CharacterAttribute GetAttributeValue()
        {
            if (_characterAttribute == null)
            {
                throw new UnityException("This choice character is null. Are you sure this card is ATTRIBUTE type?");
            }
            return _characterAttribute;
        }

        public EPlayerChoice GetChoiceType()
        {
            return _choiceType;
        }

        /// <summary>
        /// ChoiceCardsController copies this sprite to its current-choice image when the card is
        /// picked.
        /// </summary>
        public Sprite GetCurrentImage()
        {
            return _imageRenderer.sprite;
        }

        /// <summary>
        /// With animate false, the animator jumps straight to the "Hidden" state. The bool is then
        /// set either way so the state machine stays hidden. Without an animator, only Visible
        /// changes.
        /// </summary>
        public void Hide(bool animate)
        {
            Visible = false;

            if (!animate && _animatorController != null)
            {
                _animatorController.Play("Hidden");
            }
            if (_animatorController != null)
            {
                _animatorController.SetBool("Visible", false);
            }
        }

        public void Show(bool animate)
        {
            // The object is activated before Visible is set, so if it was inactive, OnEnable sees
            // the old value. When that value was false, the card first snaps to "Hidden", and the
            // lines below then bring it back to visible.
            gameObject.SetActive(true);
            Visible = true;

            if (!animate && _animatorController != null)
            {
                _animatorController.Play("Visible");
            }
            if (_animatorController != null)
            {
                _animatorController.SetBool("Visible", true);
            }
        }
    }
}
