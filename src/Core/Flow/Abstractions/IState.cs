namespace RG.Core.Flow.Abstractions
{
	
	/// <summary>
	/// Abstraction of the state
	/// </summary>
	public interface IState
	{
		/// <summary>
		/// Init is a separate step from Start in this contract; callers must not assume Start
		/// performs it.
		/// </summary>
		void Init();
		/// <summary>
		/// The beginning of the state
		/// </summary>
		void Start();

		/// <summary>
		/// The ending of the state
		/// </summary>
		void Stop();
		
		/// <summary>
		/// The update mechanism of the state. 
		/// </summary>
		void Update();
		
		bool CanRun();
		bool CanStop();
		
		bool Active { get; }
		
		string Name { get; }
	}

}
