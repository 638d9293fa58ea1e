namespace RG.Lanterix.Common
{
	/// <summary>
	/// Enumm of all possible states
	/// </summary>
	public enum DefaultStates
	{
		//State added for test purposo
		DEFAULT
	}
}
