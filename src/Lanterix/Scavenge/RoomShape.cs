namespace RG.Lanterix.Scavenge
{
	/// <summary>
	/// Room shapes. Values 0 to 2 are left-side variants, 3 to 5 are right-side variants, and 6 is
	/// a vertical corridor.
	/// </summary>
	public enum RoomShape
	{	// LEFT SIDE / RIGHT SIDE
		RectangleLeft = 0,
		CutSmallLeft = 1,
		CutLargeLeft = 2,
		RectangleRight = 3,
		CutSmallRight = 4,
		CutLargeRight = 5,
		VerticalCorridor = 6
	}
}
