/*
 * Contract for objects that load and save their own state with no arguments.
 */
namespace RG.Core.Data.Abstractions
{
	public interface ISerializable 
	{
		void Load();
		void Save();
	}
}
