/*
 * Room types with explicit values from 0 to 6. Corridor is 6.
 */
namespace RG.Lanterix.Scavenge
{
	public enum RoomType
	{

		CommandCentre = 0,
		Cafeteria = 1,
		Bathroom = 2,
		ScienceRoom = 3,
		SleepingQuaters = 4,
		EngineeringRoom = 5,
		Corridor = 6

	}
}
