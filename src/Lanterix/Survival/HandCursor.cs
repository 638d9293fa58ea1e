/*
 * Tracks whether the UI is driven by the mouse, by gamepad navigation between selected buttons, or
 * by a gamepad-moved virtual pointer, and draws a hand sprite at the pointer position. Update
 * polls Rewired player 0 every frame and switches between the three modes through the
 * isGamepadMode and isGamepadPointerMode flags. In pointer mode it hit-tests 2D physics under the
 * PlayerMouse position and sends Unity mouse messages to the Rigidbody2D found there. Registered
 * GamepadPanels receive B, shoulder and trigger presses. SubscribePlayerMouse wires the
 * PlayerMouse events, and OnDestroy unwires them.
 */
using System.Collections;
using System.Collections.Generic;
using GamepadInput;
using I2.Loc;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Scavenge;
using Rewired;
using Rewired.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace RG.Lanterix.Survival
{
	public class HandCursor : Singleton<HandCursor>
	{
		/// <summary>
		/// Serialized start value only; the property setter's side effects on the image and cursor
		/// lock do not run for it.
		/// </summary>
		[SerializeField] private bool _isMouseCursorVisible;
		[SerializeField] private PlayerMouse _playerMouse = default;
		/// <summary>
		/// The hand image is enabled only while both this flag and _isMouseCursorVisible are true.
		/// </summary>
		private bool _handSpriteEnabled = true;
		/// <summary>
		/// Zero means the size has not been measured yet; see SizeOnScreen.
		/// </summary>
		private Vector2 _sizeOnScreen = Vector2.zero;
		private bool _isInputBlocked;

		private float _nothingSelectedTimer;
		private float _nothingSelectedLimit = 0.15f;
		[SerializeField] private RectTransform _rectTransform = default;
		[SerializeField] private Image _image;
		/// <summary>
		/// Object currently receiving hover messages from the gamepad pointer, or null when nothing
		/// is hovered.
		/// </summary>
		private Rigidbody2D _previousHoverTarget;
		[SerializeField] private CharacterSet allCharacters = default;
		[SerializeField] private GlobalIntVariable previousCaptain = default;
		/// <summary>
		/// OS mouse position from the previous frame; Update treats Vector3.zero as not yet
		/// recorded.
		/// </summary>
		private Vector3 previousMousePos = Vector3.zero;

		/// <summary>
		/// Pending registrations; HandlePanelInput applies them to _panels, the set that receives
		/// button presses.
		/// </summary>
		private List<GamepadPanel> _panelsToAdd = new List<GamepadPanel>();
		private List<GamepadPanel> _panelsToRemove = new List<GamepadPanel>();
		private List<GamepadPanel> _panels = new List<GamepadPanel>();

		/// <summary>
		/// Showing the cursor unlocks the OS cursor and hiding it locks it; showing does not enable
		/// the image while the hand sprite is switched off.
		/// </summary>
		public bool MouseCursorVisible
		{
			get => _isMouseCursorVisible;
			set
			{
				_isMouseCursorVisible = value;
				if (value && _handSpriteEnabled) _image.enabled = value;
				if (value == false) _image.enabled = value;

				if (value) Cursor.lockState = CursorLockMode.None;
				else Cursor.lockState = CursorLockMode.Locked;
			}
		}

		/// <summary>
		/// Turning the sprite on shows the image only when the cursor is also visible; turning it
		/// off always hides the image.
		/// </summary>
		public bool HandSpriteVisible
		{
			get => _handSpriteEnabled;
			set
			{
				_handSpriteEnabled = value;
				if (value && _isMouseCursorVisible) _image.enabled = value;
				if (value == false) _image.enabled = value;
			}
		}
		
		/// <summary>
		/// In gamepad selection mode there is no pointer, so this reports false even if the
		/// EventSystem would say otherwise.
		/// </summary>
		public bool IsPointerOverGameObject()
		{
			if(Instance.isGamepadMode && !Instance.isGamepadPointerMode)
				return false;
			return EventSystem.current.IsPointerOverGameObject();
		}

		/// <summary>
		/// Blocking clears hover and selection and hides the hand in selection mode; unblocking in
		/// selection mode reselects a priority button so navigation can continue.
		/// </summary>
		public bool IsGamepadInputBlocked
		{
			get => _isInputBlocked;
			set
			{
				_isInputBlocked = value;
				if(_isInputBlocked)
				{
					RemoveSelection();
					if(!isPointerMode)
						HandSpriteVisible = false;
				}
				else if(!isPointerMode)
					SelectPriorityButton();
			}
		}
		
		public bool isGamepadMode { get; protected set; }
		public bool isGamepadPointerMode { get; protected set; }
		/// <summary>
		/// False only in gamepad selection mode; true for the real mouse and for the gamepad
		/// pointer.
		/// </summary>
		public bool isPointerMode => isGamepadMode == false || isGamepadPointerMode;

		/// <summary>
		/// Width is the top-left to top-right distance and height is bottom-left to top-left, using
		/// Unity's corner order; a zero result is measured again on the next read.
		/// </summary>
		public static Vector2 SizeOnScreen
		{
			get
			{
				if(Instance._sizeOnScreen == Vector2.zero)
				{
					var worldCorners = new Vector3[4];
					Instance._rectTransform.GetWorldCorners(worldCorners);
					Instance._sizeOnScreen = new Vector2(Vector3.Distance(worldCorners[1], worldCorners[2]), Vector3.Distance(worldCorners[0], worldCorners[1]));
				}
				return Instance._sizeOnScreen;
			}
		}

		/// <summary>
		/// Makes every active panel non-interactable and forgets it and any pending additions;
		/// pending removals are kept.
		/// </summary>
		internal void DisablePanels()
		{
			for (int i = 0; i < _panels.Count; i++)
			{
				GamepadPanel panel = _panels[i];
				panel.Interactable = false;
			}
			_panels.Clear();
			_panelsToAdd.Clear();
		}

		/// <summary>
		/// Hides the OS cursor so that only the hand image marks the pointer.
		/// </summary>
		private void Awake()
		{
			base.Awake();
			Cursor.visible = false;
		}

		/// <summary>
		/// A stored captain of -1 selects a random character's icon; if no character is found, the
		/// sprite is left unchanged.
		/// </summary>
		public void RefreshCaptainCursor()
		{
			Character character = null;
			if (previousCaptain.Value == -1) 
				character = RandomCollectionOperations.RandomElement<Character>(allCharacters.AllCharacters);
			else
				character = allCharacters.GetCharacter(previousCaptain.Value);

			if(character != null)
				_image.sprite = character.StaticData.Icons.CursorIcon;
		}
		
		public Vector3 GetMousePosition() => _playerMouse.screenPosition;

		/// <summary>
		/// Uses the first interactable panel in the array that FindObjectsOfType returns and does
		/// nothing if none is interactable.
		/// </summary>
		private void SelectPriorityButton()
		{
			var panels = FindObjectsOfType<GamepadPanel>();
			foreach (var panel in panels)
			{
				if (panel.Interactable)
				{
					panel.SelectPriorityButton();
					break;
				}
			}
		}

		public void OnScreenPositionChanged(Vector2 screenPosition)
		{
			// Moves only the visual cursor, and only while the PlayerMouse component is enabled.
			if(_playerMouse.enabled) SetCursorPosition(screenPosition);
		}

		internal void SubscribePlayerMouse(PlayerMouse playerMouse)
		{
			// Detaches from the previous PlayerMouse first, so the old one stops calling back and
			// the same one is never subscribed twice.
			unsubscribeFromPlayerMouse();
			_playerMouse = playerMouse;
			_playerMouse.ScreenPositionChangedEvent += OnScreenPositionChanged;
			_playerMouse.ButtonStateChangedEvent += OnButtonStateChangedEvent;
		}

		private void OnButtonStateChangedEvent(int index, bool pressed)
		{
			// Acts only in gamepad selection mode. A real mouse press snaps the virtual pointer to
			// the OS mouse, a release switches to mouse mode a frame later, and any other press
			// submits the selected UI object.
			if(IsGamepadInputBlocked) return;
			if(isGamepadPointerMode)
				return;
			if(isGamepadMode == false)
				return;
			Player player = ReInput.players.GetPlayer(0); 
			bool used = false;
			if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
			{
				iTween.Stop(_rectTransform.gameObject);
				_playerMouse.screenPosition = Input.mousePosition;
				used = true;
			}
			if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) ||Input.GetMouseButtonUp(2))
			{
				StartCoroutine(EnterMouseModeNextFrame());
				used = true;
			}
			if(used) return;
			if(pressed)
			{
				var selected = EventSystem.current.currentSelectedGameObject;
				if(selected != null)
					selected.SendMessage("OnSubmit", new BaseEventData(EventSystem.current));
			}
		}

		private void unsubscribeFromPlayerMouse()
		{
			if(_playerMouse != null)
			{
				_playerMouse.ScreenPositionChangedEvent -= OnScreenPositionChanged;
				_playerMouse.ButtonStateChangedEvent -= OnButtonStateChangedEvent;
			}
		}

		/// <summary>
		/// Enters selection mode without selecting a button; Update selects one on the next
		/// navigation input.
		/// </summary>
		public void EnterGamepadMode()
		{
			isGamepadMode = true;
			isGamepadPointerMode = false;
		}

		private void Update()
		{
			if(IsGamepadInputBlocked) return;

			// In mouse mode, joystick pointer axes switch to the gamepad pointer and joystick
			// navigation or cancel switches to selection mode; input from other controllers keeps
			// mouse mode.
			if(isGamepadMode == false)
			{
				Player player = ReInput.players.GetPlayer(0); 
				if(player.GetButton("MouseX") || player.GetButton("MouseY") || player.GetNegativeButton("MouseX") || player.GetNegativeButton("MouseY"))
				{
					if(player.controllers.GetLastActiveController() is Joystick)
					{
						isGamepadMode = true;
						Instance.HandSpriteVisible = true;
						EventSystem.current.SetSelectedGameObject(null);
						isGamepadPointerMode = true;
						Debug.Log("Changed to gamepad pointer");
						previousMousePos = Input.mousePosition;
						return;
					}
				}
				if(player.GetButton("UICancel") || player.GetButton("UIHorizontal") || player.GetButton("UIVertical") || player.GetNegativeButton("UIHorizontal") || player.GetNegativeButton("UIVertical"))
				{
					if(player.controllers.GetLastActiveController() is Joystick)
					{
						isGamepadMode = true;
						isGamepadPointerMode = false;
						SelectPriorityButton();
						Debug.Log("Changed to gamepad");
						return;
					}
				}
			}
			else
			{
				Player player = ReInput.players.GetPlayer(0);
				// With nothing selected in selection mode, navigation input reselects a priority
				// button so the gamepad is not left without a focus.
				if(isGamepadPointerMode == false && EventSystem.current.currentSelectedGameObject == null)
				{
					if(player.GetButton("UICancel") || player.GetButton("UIHorizontal") || player.GetButton("UIVertical") || player.GetNegativeButton("UIHorizontal") || player.GetNegativeButton("UIVertical"))
					{
						if(player.controllers.GetLastActiveController() is Joystick)
						{
							SelectPriorityButton(); 
						}
					}
				}

				if(isGamepadPointerMode == false)
				{
					if(player.GetButton("MouseX") || player.GetButton("MouseY") || player.GetNegativeButton("MouseX") || player.GetNegativeButton("MouseY"))
					{
						Instance.HandSpriteVisible = true;
						EventSystem.current.SetSelectedGameObject(null);
						isGamepadPointerMode = true;
						Debug.Log("Changed to gamepad pointer");
					}
				}
				if(isGamepadPointerMode)
				{
					// Navigation in pointer mode ends hover and returns to selection mode,
					// skipping panel input for this frame.
					if(player.GetButton("UICancel") || player.GetButton("UIHorizontal") || player.GetButton("UIVertical") || player.GetNegativeButton("UIHorizontal") || player.GetNegativeButton("UIVertical"))
					{
						HandleGamepadMouseExit();
						isGamepadPointerMode = false;
						SelectPriorityButton();
						Debug.Log("Changed to gamepad");
						return;
					}
					HandleMouseEvents();
				}
				
				// Panels receive buttons in both gamepad sub-modes, but Update returns before this
				// point while in mouse mode.
				HandlePanelInput(player);

				if(previousMousePos == Vector3.zero)
					previousMousePos = Input.mousePosition;
				// An OS mouse move of more than 2 pixels since the last frame hands control back
				// to the mouse, e.g. from (100,100) to (103,100).
				if((Input.mousePosition - previousMousePos).magnitude > 2)
				{
					EnterMouseMode();
				}
			}
			previousMousePos = Input.mousePosition;
		}
		
		/// <summary>
		/// Ends gamepad hover, asks the pointer input module (when present) to drop its hovered
		/// object, and then clears the UI selection.
		/// </summary>
		public void RemoveSelection()
		{
			HandleGamepadMouseExit();
			if(GamepadPointerInputModule.I != null)
				GamepadPointerInputModule.I.ForceMouseExit();

			EventSystem.current.SetSelectedGameObject(null);
		}

		private IEnumerator EnterMouseModeNextFrame()
		{
			// Waits one frame before switching, so the release is still handled while the current
			// mode applies.
			yield return null;
			EnterMouseMode();
		}

		private void EnterMouseMode()
		{
			// Puts the virtual pointer onto the OS mouse position and stops any tween, so the hand
			// does not jump when the mouse takes over.
			EventSystem.current.SetSelectedGameObject(null);
			iTween.Stop(_rectTransform.gameObject);
			_playerMouse.screenPosition = Input.mousePosition;
			isGamepadMode = false;
			isGamepadPointerMode = false;
			HandSpriteVisible = true;
			Debug.Log("Changed to mouse");
		}

		private void HandlePanelInput(Player player)
		{
			// The pending lists are not cleared after being applied, so each frame applies them
			// again; a panel's membership follows its latest Register or UnRegister call.
			for (int i = 0; i < _panelsToAdd.Count; i++)
			{
				GamepadPanel panel = _panelsToAdd[i];
				if(!_panels.Contains(panel))
					_panels.Add(panel);
			}
			for (int i = 0; i < _panelsToRemove.Count; i++)
			{
				GamepadPanel panel = _panelsToRemove[i];
				_panels.Remove(panel);
			}
			// Each button press is sent to every registered panel in registration order.
			if(player.GetButtonDown((int) XboxButtons.B))
			{
				for (int i = 0; i < _panels.Count; i++)
				{
					GamepadPanel panel = _panels[i];
					panel.Cancel();
				}
			}
			if(player.GetButtonDown((int)XboxButtons.LB))
			{
				for (int i = 0; i < _panels.Count; i++)
				{
					GamepadPanel panel = _panels[i];
					panel.LB();
				}
			}
			if(player.GetButtonDown((int) XboxButtons.RB))
			{
				for (int i = 0; i < _panels.Count; i++)
				{
					GamepadPanel panel = _panels[i];
					panel.RB();
				}
			}
			if(player.GetButtonDown((int) XboxButtons.LT))
			{
				for (int i = 0; i < _panels.Count; i++)
				{
					GamepadPanel panel = _panels[i];
					panel.LT();
				}
			}
			if(player.GetButtonDown((int) XboxButtons.RT))
			{
				for (int i = 0; i < _panels.Count; i++)
				{
					GamepadPanel panel = _panels[i];
					panel.RT();
				}
			}
		}

		/// <summary>
		/// True only while the given object is the gamepad pointer's current hover target.
		/// </summary>
		public bool OverMe(GameObject gameObject)
		{
			if(_previousHoverTarget == null)
				return false;
			return _previousHoverTarget.gameObject == gameObject;
		}

		private void HandleGamepadMouseExit()
		{
			if(_previousHoverTarget != null)
				_previousHoverTarget.SendMessage("OnMouseExit");
			_previousHoverTarget = null;
		}

		private void HandleGamepadMouseEnter(Rigidbody2D target)
		{
			// Exits the old target first, so at most one object is hovered at a time.
			HandleGamepadMouseExit();
			_previousHoverTarget = target;
			_previousHoverTarget.SendMessage("OnMouseEnter");
		}

		private void HandleMouseEvents()
		{
			if(_playerMouse == null)
				return;
			Camera camera = Camera.main;
			if(camera == null)
				return;
			// Hit-tests the single 2D collider at the virtual pointer's world position. Colliders
			// without a Rigidbody2D in their parents are ignored, and the hover state is left as
			// it was.
			var worldPos = camera.ScreenToWorldPoint(_playerMouse.screenPosition);
			var collider = Physics2D.OverlapPoint(worldPos);
			if(collider != null)
			{
				Rigidbody2D floor = collider.GetComponentInParent<Rigidbody2D>();
				if(floor != null)
				{
					if(_playerMouse.leftButton.justPressed)
					{
						floor.SendMessage("OnMouseUpAsButton");
						floor.SendMessage("OnMouseDown");
					}
					if(_playerMouse.leftButton.justReleased)
					{
						floor.SendMessage("OnMouseUp");
					}
					// A new target gets OnMouseEnter after the old one gets OnMouseExit; the same
					// target gets OnMouseOver each frame.
					if(_previousHoverTarget != floor)
					{
						HandleGamepadMouseEnter(floor);
					}
					else
					{
						floor.SendMessage("OnMouseOver");
					}
				}
			}
			else
			{
				HandleGamepadMouseExit();
			}
		}

		public void RegisterGamepadPanel(GamepadPanel panel)
		{
			// Cancels any pending removal, so registering right after unregistering keeps the
			// panel.
			_panelsToRemove.Remove(panel);
			_panelsToAdd.Add(panel);
		}
		
		public void UnRegisterGamepadPanel(GamepadPanel panel)
		{
			_panelsToAdd.Remove(panel);
			_panelsToRemove.Add(panel);
		}


		public bool GetMouseButtonUp(int index)
		{
			if(isGamepadPointerMode)
			{
				// Index 0 reads the left button and 1 the right; any other index returns false.
				if(index == 0)
					return _playerMouse.leftButton.justPressed;
				if(index == 1)
					return _playerMouse.rightButton.justPressed;
				return false;
			}
			if(index == 0)
				return _playerMouse.leftButton.justReleased;
			if(index == 1)
				return _playerMouse.rightButton.justReleased;
			return false;
		}

		/// <summary>
		/// Sets position of the mouse. 
		/// </summary>
		/// <param name="pos">Screen position</param>
		/// <param name="tween">Use iTween for transitioning?</param>
		public void SetMousePosition(Vector3 pos, bool tween = false)
		{
			if(tween)
				iTween.MoveTo(_rectTransform.gameObject, iTween.Hash("position", pos, "time", 0.7f, "ignoretimescale", true));
			else
				_rectTransform.position = pos;
			// The logical pointer moves at once even when the sprite is tweened over 0.7 s, so hit
			// tests use the target position immediately.
			_playerMouse.screenPosition = pos;
		}

		public void SetCursorPosition(Vector3 pos)
		{
			// Moves only the drawn hand; the PlayerMouse position is not changed.
			_rectTransform.position = pos;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Detaches the event handlers so a destroyed cursor is not called back by the
			// PlayerMouse.
			unsubscribeFromPlayerMouse();
		}
	}
}
