namespace RG.Core.SaveSystem
{
	
	/// <summary>
	/// Intrerface for save system. 
	/// </summary>
	public interface ISaveable
	{
		string Serialize();
		/// <summary>
		/// Takes JSON text, the counterpart of the string Serialize returns.
		/// </summary>
		void Deserialize( string jsonData );
		void Register ();
		void Unregister ();
		string ID { get; }
		void ResetData();
	}
}
