#pragma warning disable 1591

namespace RewiredConsts {
	/// <summary>
	/// IDs do not follow declaration order: DeveloperMenu is 10 and Horizontal is 2. The values 1,
	/// 5, 11 and 18 are absent, so no action can be indexed by a plain array over 0..count.
	/// </summary>
	public static class Action {
		
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default" , friendlyName = "InitPlayer")]
		public const int InitPlayer = 0;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default" , friendlyName = "DeveloperMenu")]
		public const int DeveloperMenu = 10;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Default" , friendlyName = "PauseMenu")]
		public const int PauseMenu = 12;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Scavenge" , friendlyName = "Horizontal")]
		public const int Horizontal = 2;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Scavenge" , friendlyName = "Vertical")]
		public const int Vertical = 3;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Scavenge" , friendlyName = "UI Controls Grab-Drop")]
		public const int PickUp = 4;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Scavenge" , friendlyName = "MauseControllerStartPoint")]
		public const int MauseControllerStartPoint = 13;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Scavenge" , friendlyName = "MouseHorizontal")]
		public const int MouseHorizontal = 14;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "Scavenge" , friendlyName = "MouseVertical")]
		public const int MouseVertical = 15;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "UIHorizontal")]
		public const int UIHorizontal = 6;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "UIVertical")]
		public const int UIVertical = 7;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "UISubmit")]
		public const int UISubmit = 8;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "UICancel")]
		public const int UICancel = 9;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "MouseX")]
		public const int MouseX = 16;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "MouseY")]
		public const int MouseY = 17;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "GamepadMouseClick")]
		public const int GamepadMouseClick = 19;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "LB")]
		public const int LB = 20;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "RB")]
		public const int RB = 21;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "LT")]
		public const int LT = 22;
		[Rewired.Dev.ActionIdFieldInfo(categoryName = "UI" , friendlyName = "RT")]
		public const int RT = 23;
	}
	
	/// <summary>
	/// There is no category with ID 1. The "Scavenge" category named in the Action attributes has
	/// no constant here.
	/// </summary>
	public static class Category {
		public const int Default = 0;
		public const int UI = 2;
		public const int movement = 3;
	}
	
	public static class Player {
		[Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
		public const int System = 9999999;
		[Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player0")]
		public const int Player0 = 0;
	}
	
	/// <summary>
	/// Each controller type has its own ID scope, so Default is 0 in every nested class. An ID
	/// means nothing without its controller type. Only Keyboard has a second layout, azerty (1).
	/// </summary>
	public static class Layout {
	
		public static class Keyboard {
			public const int Default = 0;
			public const int azerty = 1;
		}
	
		public static class CustomController {
			public const int Default = 0;
		}
	
		public static class Mouse {
			public const int Default = 0;
		}
	
		public static class Joystick {
			public const int Default = 0;
		}
	}
	
	public static class CustomController {
	
		public static class MouseStick {
			public const int sourceId = 0;
			public const string name = "MouseStick";
	
			public static class Axis {
				public const int AxisHorizontal = 0;
				/// <summary>
				/// The axis IDs are 0 and 2 rather than consecutive, so refer to each axis by its
				/// constant, not by a loop count.
				/// </summary>
				public const int AxisVertical = 2;
			}
		}
	}
}
#pragma warning restore 1591
