// Stand-in for small UnityEngine core types: UnityException and ISerializationCallbackReceiver (called around
// Instantiate copies and JsonUtility).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
