/*
 * Drives one scavenging character. Update reads Rewired axes and the Collect button, and
 * FixedUpdate turns the stored input into Rigidbody velocity. Spawn points that come into range
 * are kept in a list whose last element is the current target; it is highlighted with the number
 * of free hands. Collect either picks up from that target through HandsController or drops held
 * items at the rescue pod through ScavengeManager's delays and events. Movement is gated by four
 * flags: a pause, a per-catch pause that Update releases when the catch animation ends, a
 * permanent stop, and a one-shot jump that ends all input handling.
 */
using RG.Lanterix.Common;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Scavenge
{

    /// <summary>
    /// Init must be called before input is handled, because Update reads the Rewired player that
    /// Init stores. Awake leaves the character paused until UnpauseCharacter is called.
    /// </summary>
    public class PlayerController : MonoBehaviour
    {
        public ActorBrain Actor;

        public Transform CameraTarget;
        private Player _player;
        private ScavengeManager _scavenge;
        private HandsController _hands;

        [SerializeField]
        private CharacterAnimationController _animationController;

        public GenericEvent<ScavangeItemData, ItemSpawnPoint> OnPickUp = new GenericEvent<ScavangeItemData, ItemSpawnPoint>();

        public GenericEvent OnAirlockDrop = new GenericEvent();

        private float _vertical;
        private float _horizontal;
        private Rigidbody _characterController;
        /// <summary>
        /// Kept in range-entry order; only the last element is highlighted and used by TryCollect.
        /// </summary>
        private List<ItemSpawnPoint> _currentInteractedSpawnPoint = new List<ItemSpawnPoint>();

        private float _currentWeight;
        public List<ScavangeItemController> _currentItems;

        /// <summary>
        /// Set in Awake to the most recently awoken controller. TryCollect and ClearHand set their
        /// pause and catch flags through it rather than through this.
        /// </summary>
        public static PlayerController Instance;

        public bool _pause;
        /// <summary>
        /// Set on catch, drop and jump. Update clears it again once the animation controller
        /// reports no catch in progress.
        /// </summary>
        private bool _pauseMovement;

        public bool isNearRescuePod;

        /// <summary>
        /// No code here resets this once set, so the character stays still from then on.
        /// </summary>
        private bool _stopMovement;

        public float JumpDelay;
        public float JumpTweenDuration;
        private bool _jumped;

        private bool _isDropping;

        /// <summary>
        /// Crew size that blocks picking up a character item: at 4 or more characters in game, no
        /// more can be collected.
        /// </summary>
        private static int MAX_CREW_SIZE = 4;

        internal void Init(Player player, ScavengeManager scavenge, HandsController hands)
        {
            _player = player;
            _scavenge = scavenge;
            _hands = hands;
            Actor.Player = player;
            // Hands get the same ScavengeManager and actor, so their feedback comes from this
            // character.
            hands.Init(scavenge, Actor);
        }

        void Awake()
        {
            Instance = this;
            _characterController = GetComponent<Rigidbody>();
            _currentItems = new List<ScavangeItemController>();
            PauseCharacter();
        }

        public void UnpauseCharacter()
        {
            _pause = false;
        }

        public void PauseCharacter()
        {
            _pause = true;
        }

        public void StopMovement()
        {
            _stopMovement = true;
            // Zeroes the animation input at once. FixedUpdate then keeps horizontal velocity at
            // zero.
            _animationController.SetInput(0, 0);
        }

        /// <summary>
        /// Set once, the first time either input axis passes the 0.1 dead zone, and never cleared.
        /// </summary>
        public bool HasEverMoved { get; protected set; }

        public void Jump(Vector3 entrancePosition)
        {
            // Runs only once. Update stops handling input after this, so _pauseMovement is never
            // cleared and the body stays still while the tween moves the transform.
            if (_jumped)
            {
                return;
            }
            _animationController.Jump();
            Actor.PlaySound(Actor.PlayerSounds.JumpToShuttle);
            entrancePosition.z = entrancePosition.z - 0.6f;   // increase discplacement to centre
            StartCoroutine(_jump(entrancePosition));
            _jumped = true;
            _pauseMovement = true;
        }

        /// <summary>
        /// Waits JumpDelay, then eases from the current position to the target with SmoothStep.
        /// With JumpTweenDuration 0.5 the step is 2 per second, so counter reaches 1 after about
        /// 0.5 s. Counter can pass 1, so the last line snaps exactly onto the target.
        /// </summary>
        IEnumerator _jump(Vector3 entrancePosition)
        {
            yield return new WaitForSeconds(JumpDelay);
            var initialPosition = transform.position;
            float counter = 0f;
            float step = 1f / JumpTweenDuration;
            while (counter < 1f)
            {
                counter += Time.deltaTime * step;
                transform.position = Vector3.Lerp(initialPosition, entrancePosition, Mathf.SmoothStep(0f, 1f, counter));
                yield return null;
            }
            transform.position = entrancePosition;
        }

        // Update is called once per frame
        void Update()
        {
            if (_jumped)
            {
                return;
            }

            // Checked before the pause flags so a finished catch releases movement even while the
            // game is paused.
            if (!_animationController.DoingCatch)
            {
                _pauseMovement = false;
            }

            if (_pause)
            {
                return;
            }

            if (_pauseMovement)
            {
                return;
            }

            if (_stopMovement)
            {
                return;
            }
            Vector2 inputVector = new Vector2(_player.GetAxis(RGSceneActionType.Horizontal), _player.GetAxis(RGSceneActionType.Forward));
            // Keeps diagonal input from going faster than straight input: (1, 1) becomes about
            // (0.707, 0.707).
            inputVector = Vector2.ClampMagnitude(inputVector, 1);
            _vertical = inputVector.y;
            _horizontal = inputVector.x;
            _animationController.SetInput(_vertical, _horizontal);

            if (!HasEverMoved)
            {
                if (Mathf.Abs(_vertical) > 0.1f
                    || Mathf.Abs(_horizontal) > 0.1f)
                {
                    HasEverMoved = true;
                }
            }
            if (Mathf.Abs(_vertical) > 0.1f
                || Mathf.Abs(_horizontal) > 0.1f)
            {
                // Requested every frame the stick is past the dead zone.
                Actor.PlaySound(Actor.PlayerSounds.Running);
            }
            
            // Order matters. A target with free hands is collected first. Otherwise, being near
            // the pod during Hunt or Tutorial drops items or jumps early. A target with full hands
            // still goes to TryCollect, which then decides from AvailableHands against the item's
            // weight. Anything else reports that no item is available.
            if (_player.GetButtonDown(RGSceneActionType.Collect))
            {
                if (_currentInteractedSpawnPoint.Count > 0 && !_hands.AreHandsFull)
                {
                    TryCollect();
                }
                else if (isNearRescuePod && (_scavenge.ScavengeState == ScavengeState.Hunt || _scavenge.ScavengeState == ScavengeState.Tutorial))
                {
                    ClearHand();
                }
                else if (_currentInteractedSpawnPoint.Count > 0 && _hands.AreHandsFull)
                {
                    TryCollect();
                }
                else
                {
                    Actor.SendEvent(ActorEvents.PickUpFail_NoItemAvailable);
                    _hands.NoItemAvailable();
                }
            }
        }

        void FixedUpdate()
        {
            // Only x and z are zeroed; y keeps the current vertical velocity so gravity still acts
            // while paused or stopped.
            if (_pauseMovement || _pause)
            {
                _characterController.velocity = new Vector3(_horizontal * 0, _characterController.velocity.y, _vertical * 0);
                return;
            }
            if (_stopMovement)
            {
                _characterController.velocity = new Vector3(_horizontal * 0, _characterController.velocity.y, _vertical * 0);
                return;
            }
            _characterController.velocity = new Vector3(_horizontal * Actor.Speed, _characterController.velocity.y, _vertical * Actor.Speed);

        }

        /// <summary>
        /// Only ScavengeCharacterItem is limited by crew size; any other item, or null, returns
        /// true.
        /// </summary>
        private bool CheckIfCrewSpaceAvailable(RG.Lanterix.Survival.IItem itm)
        {
            var _c = itm as ScavengeCharacterItem;

            if (_c != null)
            {
                if (_c.characterList.CharactersInGame.Count >= MAX_CREW_SIZE)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the last spawn point in range, so callers must only call it when the list is not
        /// empty. Checks run in order: item available, then AvailableHands at least the item
        /// weight, then crew space. For example, 2 free hands and weight 3 give NoHandsAvailable,
        /// and a fifth crew member gives Crew_norSpaceAvailable.
        /// </summary>
        public PickUpResult TryCollect()
        {
            Actor.SendEvent(ActorEvents.PickUpTry);
            var spawnPoint = _currentInteractedSpawnPoint.LastElement();
            if (spawnPoint.IsItemAvailable)
            {
                if (_hands.AvailableHands >= spawnPoint.Item.ScavengeItemData.Weight)
                {
                    if (!CheckIfCrewSpaceAvailable(spawnPoint.Item.ScavengeItemData.survivalItemRef))
                    {
                        Actor.SendEvent(ActorEvents.Crew_NoSpaceLeft);
                        Actor.PlaySound(Actor.PlayerSounds.Nope);
                        return PickUpResult.Crew_norSpaceAvailable;
                    }

                    // Freezes movement and starts the catch animation; Update releases movement
                    // once DoingCatch is false.
                    Instance._pauseMovement = true;
                    Instance._animationController.Catch = true;
                    _hands.SetHands(spawnPoint.Item.ScavengeItemData);

                    var itemData = spawnPoint.Item.ScavengeItemData;
                    spawnPoint.Collect(_scavenge.GetPickUpDelay());
                    Actor.SendEvent(ActorEvents.PickUpSuccess);
                    OnPickUp.Invoke(itemData, spawnPoint);
                    // After a successful pick that uses the last free hand, the full-inventory
                    // sound and HandFull event follow.
                    if (_hands.AvailableHands == 0)
                    {
                        Actor.PlaySound(Actor.PlayerSounds.FullInventory);
                        Actor.SendEvent(ActorEvents.HandFull);
                    }
                    return PickUpResult.Success;
                }
                else
                {
                    Actor.PlaySound(Actor.PlayerSounds.Nope);
                    Actor.SendEvent(ActorEvents.PickUpFail_NotEnoughHands);
                    spawnPoint.Item.SendEvent(ScavengeItemEvents.PickUpFail_NotEnoughHands);
                    _hands.NotEnoughHands();
                    return PickUpResult.NoHandsAvailable;
                }
            }
            else
            {
                Actor.SendEvent(ActorEvents.PickUpFail_NoItemAvailable);
                _hands.NoItemAvailable();
                return PickUpResult.NoItemAvailable;
            }
        }

        /// <summary>
        /// _isDropping blocks a second drop until DelayedClearHand finishes. With empty hands, the
        /// same button asks ScavengeManager for an early jump, which is allowed only in the last
        /// seconds of the hunt.
        /// </summary>
        private void ClearHand()
        {
            if (!_isDropping && _hands.IsHoldingSomething())
            {
                Actor.PlaySound(Actor.PlayerSounds.DropToShuttle);
                _isDropping = true;
                Instance._pauseMovement = true;
                Instance._animationController.Catch = true;
                StartCoroutine(DelayedClearHand());
            }
            else if (_scavenge.CanActiveJump())
            {
                _scavenge.SkipToOutro();
            }
            else
            {
                Actor.SendEvent(ActorEvents.PickUpFail_NoItemAvailable);
                _hands.NoItemAvailable();
            }
        }

        public void ClearHandForced()
        {
            _hands.ClearHands();
        }

        /// <summary>
        /// Runs up to its first yield in the same frame ClearHand starts it, so this check sees the
        /// same hands state. It raises the about-to-drop events, waits the manager's drop delay,
        /// then clears the hands. _isDropping is reset only inside this branch.
        /// </summary>
        IEnumerator DelayedClearHand()
        {
            if (_hands.IsHoldingSomething())
            {
                OnAirlockDrop.Invoke();
                Actor.SendEvent(ActorEvents.AboutToDropItemsToPod);
                _scavenge.RescurePodEntrance.SendEvent(RescurePodEntranceEvents.AboutToClearHands);
                _hands.AbouToClearHands();
                yield return _scavenge.GetDropDelay();
                Actor.SendEvent(ActorEvents.DropItemsToPod);
                _scavenge.RescurePodEntrance.SendEvent(RescurePodEntranceEvents.ClearHands);
                _hands.ClearHands();

                _isDropping = false;
            }
        }

        /// <summary>
        /// Null and already-empty spawn points are ignored. The old target is de-highlighted before
        /// the new one is appended and highlighted. List.Add allows the same spawn point to appear
        /// twice.
        /// </summary>
        public void AddSpawnPointInRange(ItemSpawnPoint isp)
        {
            if (isp == null)
                return;
            if (!isp.IsItemAvailable)
                return;

            if (_currentInteractedSpawnPoint.Count > 0)
            {
                var lastSpawnPoint = _currentInteractedSpawnPoint.LastElement();
                if (lastSpawnPoint != null)
                    lastSpawnPoint.DeHighLight();
            }
            _currentInteractedSpawnPoint.Add(isp);
            var availableHands = _hands.AvailableHands;
            
            if(!CheckIfCrewSpaceAvailable(isp.Item.ScavengeItemData.survivalItemRef))
            {
                // A full crew makes a character item show as if no hands were free.
                availableHands = 0;
            }
            isp.HighLight(availableHands);
        }

        public void RemoveSpawnPointFromRange(ItemSpawnPoint isp)
        {
            // there's a catch here. You can't remove something that you haven't collected. 
            // But during spawning and despawning, there can be items that are yet to be collected when trying to despawn it.
            // So, a safety net.
            try
            {
                if (isp == null)
                    return;
                isp.DeHighLight();
                // List.Remove drops only the first occurrence, so a duplicated entry can stay as a
                // target.
                _currentInteractedSpawnPoint.Remove(isp);
                if (_currentInteractedSpawnPoint.Count > 0)
                {
                    var newLastSpawnPoint = _currentInteractedSpawnPoint.LastElement();
                    if (newLastSpawnPoint != null)
                    {
                        var availableHands = _hands.AvailableHands;
                        if (!CheckIfCrewSpaceAvailable(newLastSpawnPoint.Item.ScavengeItemData.survivalItemRef))
                        {
                            availableHands = 0;
                        }
                        newLastSpawnPoint.HighLight(availableHands);
                    }
                }
            }
            catch(System.Exception exp)
            {
                // Only the exception message is logged and the exception is swallowed; the list
                // may then be left partly updated.
                Debug.LogError(exp.Message);
            }
        }

        internal void RescuePodExit()
        {
            isNearRescuePod = false;
            Actor.SendEvent(ActorEvents.RescurePodEntrance_OnTriggerExit);
        }
        internal void RescuePodEnter()
        {
            // The flag is read by Update's Collect branch and stays true until RescuePodExit.
            isNearRescuePod = true;
            Actor.SendEvent(ActorEvents.RescurePodEntrance_OnTriggerEnter);
        }

        void OnDestroy()
        {
            _scavenge = null;
            // Instance is cleared only when it still points here, so a newer controller's
            // reference is kept.
            if (Instance == this)
                Instance = null;
        }
    }

}
