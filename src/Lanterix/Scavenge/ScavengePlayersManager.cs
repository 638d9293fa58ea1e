/*
 * Spawns the captain as the single scavenge player and wires the camera, the transparency effects
 * and the hands UI to them. It also relays pause, movement, jump and start commands to every
 * player in the list. A static Instance is set in Awake for global access. Init must run before
 * the players list is used, because methods such as GetExplorationTime index the first player
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using Cinemachine;

namespace RG.Lanterix.Scavenge
{
	public class ScavengePlayersManager : MonoBehaviour
	{
		public Transform[] SpawnPoints;
		public CameraTransparency CameraTransparency;
		public CameraTransparency[] AdditionalCameraTransparency;
		public CinemachineVirtualCamera VirtualCamera;
		public CinemachineVirtualCamera[] AdditionalVirtualCameras;
		public HandsController HandsController;
		public List<PlayerController> availableCharacters;
		
		/// <summary>
		/// The first spawned player, or null before Init.
		/// </summary>
		public PlayerController PlayerController
		{
			get 
			{
				if(_players.Count == 0)
				{
					return null;
				}
				return _players[0]; 
			}
		}

		public ScavengeManager ScavengeManager 
		{ 
			get 
			{ 
				return _scavenge; 
			}
		}

		List<PlayerController> _players = new List<PlayerController>();
		private ScavengeManager _scavenge;
		/// <summary>
		/// Each Awake overwrites this. A second manager logs an error but still replaces the first.
		/// </summary>
		public static ScavengePlayersManager Instance = null;

		void Awake()
		{
			if (Instance != null && Instance != this)
			{
				Debug.LogError("ScavangePlayersManager is not null");
			}
			Instance = this;
		}

		/// <summary>
		/// Adds the first player's Intelligence to the base time. For example, 60 plus 3 gives 63.
		/// It throws if called before Init adds a player.
		/// </summary>
		public float GetExplorationTime(float baseTime)
		{
			return baseTime + _players[0].Actor.Intelligence;
		}

		public void Init(ScavengeManager scavenge)
		{
			var characterPrefab = SetCaptain();

			// Spawns the captain prefab as a child of the first spawn point. If SetCaptain found
			// no captain, this Instantiate receives null and throws.
			var player = Instantiate(characterPrefab, SpawnPoints[0]);
			player.Actor.InitAttributes();
			_scavenge = scavenge;
			// The player is added before the extra cameras are wired, because the loop below reads
			// PlayerController, which returns _players[0].
			_players.Add(player);
			// The player is bound to the first Rewired player.
			player.Init(ReInput.players.Players[0], scavenge, this.HandsController);
			CameraTransparency.SetTarget(player.transform);
			foreach(var transparency in AdditionalCameraTransparency)
			{
				transparency.SetTarget(player.transform);
			}
			VirtualCamera.Follow = player.CameraTarget;
			VirtualCamera.LookAt = player.CameraTarget;
			foreach(var vcam in AdditionalVirtualCameras)
			{
				vcam.Follow = this.PlayerController.CameraTarget;
				vcam.LookAt = player.CameraTarget;
			}
		}

		public bool IsNearRescuePod()
		{
			foreach (var player in _players)
			{
				if (player.isNearRescuePod)
				{
					return true;
				}
			}

			return false;
		}

		public void Jump(Vector3 position)
		{
			foreach (var player in _players)
			{
				player.Jump(position);
			}
		}

		internal void UnpauseGameplay()
		{
			foreach(var player in _players)
			{
				player.UnpauseCharacter();
			}
		}
		internal void StopMovement()
		{
			foreach (var player in _players)
			{
				player.StopMovement();
			}
			
		}
		internal void PauseGameplay()
		{
			foreach (var player in _players)
			{
				player.PauseCharacter();
			}
		}

		/// <summary>
		/// Returns the first available character flagged as captain, or null after logging an
		/// error.
		/// </summary>
		PlayerController SetCaptain()
        {
			foreach (var character in availableCharacters)
            {
				if (character.Actor.Character.RuntimeData.IsCaptain)
                {
					Debug.Log("Current captain is " + character.Actor.Character.StaticData.Surname);
					return character;
				}
            }

			Debug.LogError("Captain not found");
			return null;
        }

		void OnDestroy()
		{
			_scavenge = null;
		}

		/// <summary>
		/// Shows the hands UI, then sends StartedTheHunt to each player's actor.
		/// </summary>
		internal void StartTheHunt()
		{
			HandsController.Show();

			foreach (var player in _players)
			{
				player.Actor.SendEvent(ActorEvents.StartedTheHunt);
			}
		}
	}
}
