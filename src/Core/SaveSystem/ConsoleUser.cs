using RG.Core.SaveSystem;
using System;
using UnityEngine;


namespace RG.Core.SaveSystem
{
    /// <summary>
    /// Each instance gets a fresh SessionId when constructed, so two objects for the same player
    /// differ by session.
    /// </summary>
    public class ConsoleUser
    {
        private Guid _sessionId;
        public int ConsolePlayerId; //unique for console user
        public string ConsolePlayerUID = string.Empty; //unique for console user

        private string _consolePlayerName = string.Empty; //can be changed for user by user

        /// <summary>
        /// An id of -1 marks a user with no console player id assigned yet.
        /// </summary>
        public ConsoleUser(int id = -1)
        {
            _sessionId = Guid.NewGuid();
            ConsolePlayerId = id;
        }

        public Guid SessionId { get { return _sessionId; } }
        public string ConsolePlayerName { get { return _consolePlayerName; } set { _consolePlayerName = value; } }
    }

}
