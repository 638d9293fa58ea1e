namespace RG.Core.Flow.Abstractions
{
    using UnityEngine;
    
    /// <summary>
    /// Abstraction of the state machine, implementing Start/Stop/Restart methods and Update
    /// </summary>
    public interface IStateMachine
    {
        /// <summary>
        /// Start, Stop and Restart take no arguments; data a run needs comes through SetValue or
        /// the assigned MonoBehaviour.
        /// </summary>
        void Start();

        void Stop();

        void Restart();

        /// <summary>
        /// Unity calls this by itself only if the implementer is a MonoBehaviour; otherwise its
        /// owner must call it every frame.
        /// </summary>
        void Update();

        /// <summary>
        /// Assigns Unity's MonoBehaviour (main application context) to the state machine. Useful when we are using coroutines.
        /// </summary>
        /// <param name="machine">The Machine.</param>
        void AssignMachine(MonoBehaviour machine);

        /// <summary>
        /// Gets the value from Session
        /// </summary>
        /// <typeparam name="T">Value type</typeparam>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        T GetValue<T>(string key);

        /// <summary>
        /// Sets the value in the Session
        /// </summary>
        /// <typeparam name="T">Value type</typeparam>
        /// <param name="key">The key.</param>
        /// <param name="val">The value.</param>
        /// <returns></returns>
        bool SetValue<T>(string key, T val);

        /// <summary>
        /// Returns active state of the StateMachine
        /// </summary>
        bool Active { get; }

        /// <summary>
        /// Gets the name of the current state.
        /// </summary>
        string CurrentStateName { get; }
    }
}
