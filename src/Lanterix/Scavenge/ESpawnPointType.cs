/*
 * Spawn point kinds with explicit values from 0 to 50 in steps of 10.
 */
namespace RG.Lanterix.Scavenge
{
	public enum ESpawnPointType
	{
		Standard = 0,
		Wall = 10,
		Container_soup = 20,
		Container_gun = 30,
		Container_book = 40,
		Container_armor = 50
	}
}
