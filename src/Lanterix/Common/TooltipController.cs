/*
 * Drives a single tooltip for the object it sits on, from pointer events for UI, Unity's OnMouse
 * callbacks for collider objects, and GamepadEnter/GamepadExit for gamepad focus. Entry records a
 * start time, and Update calls MouseOverUI each frame. Once the hover delay passes, MouseOver
 * flags the tooltip, positions it and pushes the sibling TooltipContent to the
 * TooltipContentHandler on the tooltip rect. Update then activates the rect only when the content
 * is valid and none of this controller's tags is filtered by the shared TooltipTagData. ON_CLICK
 * mode instead shows the tooltip on click and hides it after a time measured from a static click
 * timestamp shared by all controllers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Rewired;
using RG.Lanterix.Survival;
using System.Collections.Generic;
using RG.Core;

namespace RG.Lanterix.Common
{
	/// <summary>
	/// When Use is set and the cursor is not in pointer mode, this fixed pivot replaces the
	/// screen-half rule. The values go straight into the tooltip pivot and into the 0/1 comparisons
	/// below.
	/// </summary>
	[System.Serializable]
	public class TooltipPivotOverride
	{
		public bool Use = false;
		public int PivotX = 0;
		public int PivotY = 0;
	}
	public class TooltipController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{

		/// <summary>
		/// ON_CLICK shows on click and hides after _tooltipShowTime. HOVER shows after the delay
		/// and follows the cursor every frame. HOVER_KEEP_POSITION shows after the delay but keeps
		/// the position set on first display.
		/// </summary>
		private enum TooltipFlow
		{
			ON_CLICK,
			HOVER,
			HOVER_KEEP_POSITION,
		}
		
		/// <summary>
		/// Distance in screen units by which the default pivot cases push the tooltip away from the
		/// cursor.
		/// </summary>
		private const int TOOLTIP_OFFSET = 5;

		[SerializeField]
		private TooltipFlow _tooltipFlow = TooltipFlow.HOVER;

		[Tooltip("Time the user must hold the cursor over the object to see the tooltip, in seconds")]
		[SerializeField]
		private float _timeToDisplayTooltip = 0.5f;

		[Tooltip("The tags that this tooltip has")]
		[SerializeField]
		private List<TooltipTag> _tooltipTags = null;

		[Tooltip("Tag data set up in the TooltipTagManager")]
		[SerializeField]
		private TooltipTagData _tagData = null;

		[SerializeField]
		private RectTransform _tooltipRectTransform = null;

		[SerializeField]
		private TooltipPivotOverride _gamepadTooltipPivotOverride = null;
		
		[SerializeField]
		private bool _useCustomPivot = false;

		[SerializeField]
		private Vector2 _cusomPivot = Vector2.zero;

		[SerializeField]
		private bool _useStaticPosition = false;

		[SerializeField]
		private Transform _staticPosition = null;

		[SerializeField]
		private bool _useOffset = false;

		[SerializeField]
		private Vector2 _offset = Vector2.zero;
		
		/// <summary>
		/// This is read only in ON_CLICK mode.
		/// </summary>
		[SerializeField]
		private float _tooltipShowTime = 3f; //in seconds

		//------------------------------------------------------------------

		private TooltipContent _content;

		private float _mouseOverTime = 0f;
		private bool _tooltipShouldBeDisplayed = false;
		private bool _tooltipHasFilteredTag = false;
		private Vector3 _tooltipOffset;

		private bool _isMouseOver = false;
		private bool _isGamepadOver = false;
		private bool _hasRectTransform = false;
		private RaycastCatcher _raycastCatcher = null;
		/// <summary>
		/// Fetched lazily from the GameManager singleton and cached. Unity's bool conversion also
		/// refetches it if the cached catcher has been destroyed.
		/// </summary>
		private RaycastCatcher RaycastCatcher => _raycastCatcher ? _raycastCatcher : _raycastCatcher = Singleton<GameManager>.Instance.RaycastCatcher;

		//---------------------Some Global variables-----------------------
		private static float _lastTimeFromMouseDown  = 0f;
		//-----------------------------------------------------------------

		private void Awake()
		{
			// MouseOverUI drives hover from pointer events only for RectTransform objects or
			// gamepad focus, and collider objects are driven by OnMouseOver instead.
			_hasRectTransform = gameObject.transform is RectTransform;
			// The content component is looked up only on this same GameObject.
			_content = GetComponent<TooltipContent>();
			if(_tagData != null)
			{
				// Registering before the first evaluation lets later filter changes recompute
				// _tooltipHasFilteredTag. OnDestroy unregisters so the shared asset drops this
				// delegate.
				_tagData.Register(FilteredTagsListUpdated);
				FilteredTagsListUpdated();
			}
		}
	
		private void OnDestroy()
		{
			if(_tagData != null)
			{
				_tagData.Unregister(FilteredTagsListUpdated);
			} 
		}

		public void SetTooltipRect(RectTransform tooltip)
		{
			_tooltipRectTransform = tooltip;
		}
		
		private void Update()
		{
			MouseOverUI();
			// The display state is applied only when a rect is assigned, display was requested, no
			// tag is filtered and the content is valid.
			if(_tooltipRectTransform != null && _tooltipShouldBeDisplayed && !_tooltipHasFilteredTag && _content.IsValid())
			{
				if(_tooltipFlow == TooltipFlow.ON_CLICK)
				{
					// Because the timestamp is static, a click on any ON_CLICK controller restarts
					// the timer for all of them. For example, with _tooltipShowTime 3 and a click
					// at 10 s, the tooltip hides on the first frame after 13 s.
					if(Time.time - _lastTimeFromMouseDown > _tooltipShowTime)
					{
						_tooltipRectTransform.gameObject.SetActive(false);
						_tooltipShouldBeDisplayed = false;
					}
				}
				else if(_tooltipFlow == TooltipFlow.HOVER)
				{
					_tooltipRectTransform.gameObject.SetActive(true);
					// HOVER repositions every frame so the tooltip tracks the cursor.
					SetTooltipPosition();
				}
				else if(_tooltipFlow == TooltipFlow.HOVER_KEEP_POSITION)
				{
					_tooltipRectTransform.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Picks a pivot so the tooltip grows away from the nearer screen edges. For example, a
		/// cursor at (1500, 200) on a 1920x1080 screen gives pivot (1, 0) and offset (-5, 5). The
		/// tooltip's lower-right corner then sits 5 left and 5 up from the cursor, and the tooltip
		/// extends left and up.
		/// </summary>
		private void SetTooltipPosition()
		{
			//calculate pivot
			if(_tooltipRectTransform != null)
			{
				Vector3 pos = HandCursor.Instance.GetMousePosition();
				int pivotX;
				int pivotY;

				if(!_useCustomPivot)
				{
					if(_gamepadTooltipPivotOverride.Use && !HandCursor.Instance.isPointerMode)
					{
						pivotX = _gamepadTooltipPivotOverride.PivotX;
						pivotY = _gamepadTooltipPivotOverride.PivotY;
					}
					else
					{
						if(pos.x < Screen.width / 2f)
						{
							pivotX = 0; //left
						}
						else
						{
							pivotX = 1; //right
						}
						if(pos.y < Screen.height / 2f)
						{
							pivotY = 0; //bottom
						}
						else
						{
							pivotY = 1; //top
						}
					}

					// For a top-left pivot, the offset is the cursor's on-screen width to the
					// right instead of the 5-unit diagonal.
					if(pivotY == 1 && pivotX == 0)
					{
						_tooltipOffset = Vector3.zero;
						_tooltipOffset += new Vector3(HandCursor.SizeOnScreen.x, 0, 0);
					}
					else
					{
						_tooltipOffset = new Vector3(pivotX == 0 ? 1 : -1, pivotY == 0 ? 1 : -1, 0 ) * TOOLTIP_OFFSET;
					}
					
					//set pivot
					_tooltipRectTransform.pivot = new Vector2(pivotX, pivotY);


					// Child alignment is matched to the pivot corner only when a layout group is
					// present without a ContentSizeFitter.
					HorizontalOrVerticalLayoutGroup group = _tooltipRectTransform.GetComponent<HorizontalOrVerticalLayoutGroup>();
					ContentSizeFitter contentSizeFitter = _tooltipRectTransform.GetComponent<ContentSizeFitter>();
					if(group != null && contentSizeFitter == null)
					{
						if(pivotX == 0 && pivotY == 0)
						{
							group.childAlignment = TextAnchor.LowerLeft;
						}
						else if(pivotX == 0 && pivotY == 1)
						{
							group.childAlignment = TextAnchor.UpperLeft;
						}
						else if(pivotX == 1 && pivotY == 0)
						{
							group.childAlignment = TextAnchor.LowerRight;
						}
						else if(pivotX == 1 && pivotY == 1)
						{
							group.childAlignment = TextAnchor.UpperRight;
						}
					}
				}
				else
				{
					_tooltipRectTransform.pivot = _cusomPivot;
				}

				// A configured offset replaces the computed one, including in the custom pivot
				// case. Without it, a custom pivot keeps whatever _tooltipOffset was last
				// computed, which is zero initially.
				if(_useOffset)
				{
					_tooltipOffset = _offset;
				}

				if(_useStaticPosition)
				{
					// A static position ignores both the cursor and any offset.
					_tooltipRectTransform.position = _staticPosition.position;
				}
				else
				{
					_tooltipRectTransform.position = pos + _tooltipOffset;
				}
			}
		}

		/// <summary>
		/// MouseOver calls this every frame while hover continues, so the content is re-sent each
		/// frame.
		/// </summary>
		private void SendTooltipContentToContentHandler()
		{
			if(_tooltipRectTransform != null)
			{
				TooltipContentHandler tch = _tooltipRectTransform.GetComponent<TooltipContentHandler>();
				if(_content != null && tch != null)
				{
					tch.HandleContent(_content);
				}
			}
		}

		/// <summary>
		/// On update of _tagData - check if this controller has currently 'banned' tag.
		/// </summary>
		public void FilteredTagsListUpdated()
		{
			// Resets the flag, then checks every tag, and any tag found in the current filtered
			// list hides this controller's tooltip.
			_tooltipHasFilteredTag = false;
			for(int i = 0; i < _tooltipTags.Count; i++)
			{
				if(_tagData != null && _tagData.CurrentFilteredTags.Contains(_tooltipTags[i]))
				{
					_tooltipHasFilteredTag = true;
				}
			}
		}

		private void OnDisable()
		{
			// Clearing both hover flags stops MouseOverUI from resuming a stale hover after the
			// object is enabled again.
			_isMouseOver = false;
			_isGamepadOver = false;
			MouseExit();
		}

		private void MouseEnter()
		{
			// Only the start time is recorded here, and MouseOver later compares it with Time.time
			// plus the delay.
			_mouseOverTime = Time.time;
		}

		/// <summary>
		/// Unity calls this for collider objects. Unlike OnPointerEnter it leaves _isMouseOver
		/// unset, so OnMouseOver continues the hover for these objects.
		/// </summary>
		private void OnMouseEnter()
		{
			//guard statement - to avoid muliple tooltips on stacked ui objects.
			if(HandCursor.Instance.IsPointerOverGameObject())
			{
				return;
			}
			MouseEnter();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			// Pointer enter fires once, so _isMouseOver keeps MouseOverUI calling MouseOver on
			// every later frame.
			_isMouseOver = true;
			MouseEnter();
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			if(_tooltipFlow == TooltipFlow.ON_CLICK)
			{
				ShowOnClickTooltip();
			}
		}

		public void GamepadEnter()
		{
			// Setting both flags lets MouseOverUI run MouseOver even for objects without a
			// RectTransform.
			_isMouseOver = true;
			_isGamepadOver = true;
			MouseEnter();
		}

		public void GamepadExit()
		{
			_isMouseOver = false;
			_isGamepadOver = false;
			MouseExit();
		}

		private void MouseOver()
		{
			if(_tooltipFlow == TooltipFlow.HOVER || _tooltipFlow == TooltipFlow.HOVER_KEEP_POSITION)
			{
				// For example, entry at 4.0 s with a 0.5 s delay starts showing on the first frame
				// after 4.5 s.
				if(Time.time > _mouseOverTime + _timeToDisplayTooltip)
				{
					// The tooltip is positioned only on the first qualifying frame, which is what
					// keeps HOVER_KEEP_POSITION at its first spot.
					if(!_tooltipShouldBeDisplayed)
					{
						SetTooltipPosition();
					}
					_tooltipShouldBeDisplayed = true;
					SendTooltipContentToContentHandler();
				}
			}
		}

		private void ShowOnClickTooltip()
		{
			// Refreshes the shared timestamp, so Update's timeout counts from this click.
			_lastTimeFromMouseDown = Time.time;
			_tooltipShouldBeDisplayed = true;
			SetTooltipPosition();
			_tooltipRectTransform.gameObject.SetActive(true);
			SendTooltipContentToContentHandler();
		}

		private void OnMouseUpAsButton()
		{
			//guard statement - to avoid muliple tooltips on stacked ui objects.
			if(HandCursor.Instance.IsPointerOverGameObject())
			{
				return;
			}
			if(_tooltipFlow == TooltipFlow.ON_CLICK)
			{
				ShowOnClickTooltip();
			}
		}

		private void OnMouseDown()
		{
			
		}

		private void OnMouseUp()
		{
			
		}

		private void OnMouseOver()
        {
			//guard statement - to avoid duplicates.
			if(HandCursor.Instance.IsPointerOverGameObject())
			{
				return;
			}
			// While raycasts are blocked or the end-game catcher is visible, a shown tooltip is
			// hidden instead of continuing the hover.
			if(RaycastCatcher.IsBlockingRaycasts || EndGameRaycastCatcher.Visible)
			{
				if(_tooltipShouldBeDisplayed)
				{
					MouseExit();
				}
			}
			else if (HandCursor.Instance.isGamepadMode && !HandCursor.Instance.isGamepadPointerMode)
			{
				if(_tooltipShouldBeDisplayed)
				{
					MouseExit();
				}
			}
			else if(HandCursor.Instance.isGamepadPointerMode)
			{
				// With the gamepad pointer, the tooltip hovers only while the cursor reports being
				// over this object.
				if(HandCursor.Instance.OverMe(gameObject))
				{
					MouseOver();
				}
				else
				{
					if(_tooltipShouldBeDisplayed)
					{
						MouseExit();
					}
				}
			}
			else
			{
				// Plain mouse mode continues the hover timing on every frame the mouse stays over.
				MouseOver();
			}
		}

		private void MouseOverUI()
		{
			if(_isMouseOver)
			{
				// Mouse hover over a non-UI object is not driven here but by its OnMouseOver
				// callback.
				if(_hasRectTransform || _isGamepadOver)
				{
					MouseOver();
				}
			}
		}

		public void MouseExit()
		{
			// ON_CLICK tooltips ignore exit and disappear only through the timeout in Update.
			if(_tooltipFlow == TooltipFlow.HOVER || _tooltipFlow == TooltipFlow.HOVER_KEEP_POSITION)
			{
				_tooltipShouldBeDisplayed = false;
				if(_tooltipRectTransform != null)
				{
					_tooltipRectTransform.gameObject.SetActive(false);
				}
			}
		}

		private void OnMouseExit()
		{
			MouseExit();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			_isMouseOver = false;
			_isGamepadOver = false;
			MouseExit();
		}
	}
}
