/*
 * Contract for objects that take a DataObject-derived data instance and can reset it.
 */
namespace RG.Core.Data.Abstractions
{
	using UnityEngine;
	public interface IDataOwner<T> where T : DataObject
	{
		void ResetData();
		T Data { set; }
		
		
		
	}
}
