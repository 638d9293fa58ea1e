/*
 * Scene component for a scavenging actor. It caches its transform, GameObject and name in Awake,
 * registers with GlobalActorEventsHub in Start, and holds speed, intelligence and hands count.
 * InitAttributes replaces those three values with ones taken from the Character's static data.
 * Collisions with objects on layer 12 play a sound and send FurnitureCollision through the actor's
 * own event hub.
 */
namespace RG.Lanterix.Scavenge
{
  using FMODUnity;
  using RG.Lanterix.Common;
  using RG.Lanterix.Survival;
  using System;
  using UnityEngine;

  /// <summary>
  /// These are FMOD event paths that can be edited in the inspector; an entry left empty is skipped
  /// by PlaySound.
  /// </summary>
  [Serializable]
  public class PlayerSounds
  {
    public string DropToShuttle = "event:/Scavenge/SFX/Action/DropToShuttle";
    public string JumpToShuttle = "event:/Scavenge/SFX/Action/JumpToShuttle";
    public string Running = "event:/Scavenge/SFX/Action/Running";
    public string FullInventory = "event:/Scavenge/SFX/Action/FullInventory";
    public string Collision = "event:/Scavenge/SFX/Action/Collision";
    
    public string Nope = "event:/Scavenge/SFX/Voiceover/EmmetNope";
  } 

  public class ActorBrain: MonoBehaviour, IActorBrain, IHaveEventHub<ActorBrain, ActorEventsArgs, ActorEvents>
  {
    public PlayerSounds PlayerSounds;
    public Character Character;
    protected virtual void Awake()
    {
      // These are cached here for IActorBrain users; a subclass that overrides Awake without
      // calling base leaves them unset.
      Transform = transform;
      GameObject = gameObject;
      Name = gameObject.name;
    }

    protected virtual void Start()
    {
      // This runs after Awake, so Transform, GameObject and Name are already set when the hub
      // receives this actor.
      GlobalActorEventsHub.I.Subscribe(this);
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    #region Actor attributes

    [SerializeField]
    private float _speed = default; 
    /// <summary>
    /// InitAttributes sets this value from the "attr_int" attribute.
    /// </summary>
    [Tooltip("Exploration time seconds")]
    [SerializeField]
    private int _intelligence = default;
    [SerializeField]
    private int _handsCount = 4;
    public Sprite handSprite;

    public float Speed { get { return _speed; } }
    public int HandsCount { get { return _handsCount; } }
    public int Intelligence { get { return _intelligence; } }


    private void OnCollisionEnter(Collision collision)
    {
      // Only collisions with objects on layer 12 react. The sound plays before the event is sent.
      if (collision.gameObject.layer == 12) // check if furniture
      {
        PlaySound(PlayerSounds.Collision);
        SendEvent(ActorEvents.FurnitureCollision);
      }
    }


    #endregion

    #region Actor control

    public Rewired.Player Player { get; set; }

    #endregion

    #region Reset properties

    public virtual void ResetActor()
    {
    }

    #endregion


    public void PlaySound(string sound)
    {
      // A null or empty path returns early, so an unset sound entry stays silent.
      if (string.IsNullOrEmpty(sound))
      {
        return;
      }
      RuntimeManager.PlayOneShot(sound);
    }

    /// <summary>
    /// Must run after Character is assigned, and it overwrites the values set in the inspector.
    /// Each attribute's level is turned into its ScavengeValue; the int casts drop the fraction, so
    /// a value of 3.7 gives 3 hands.
    /// </summary>
    public void InitAttributes()
    {
      var i = Character.StaticData.GetAttributeById("attr_int");
      _intelligence = (int)i.Attribute.GetAttributeLevel(i.Value).ScavengeValue;

      var s = Character.StaticData.GetAttributeById("attr_str");
      _handsCount = (int)s.Attribute.GetAttributeLevel(s.Value).ScavengeValue;

      var a = Character.StaticData.GetAttributeById("attr_agl");
      _speed = a.Attribute.GetAttributeLevel(a.Value).ScavengeValue;
    }

    #region Event hub wrapper methods

    /// <summary>
    /// The hub is created together with the component and uses ActorEventsComparer to match events;
    /// EventHub returns it unless a subclass overrides the property.
    /// </summary>
    public EventHub<ActorBrain, ActorEventsArgs, ActorEvents> ActorEventsHub
        = new DictionaryEventHub<ActorBrain, ActorEventsArgs, ActorEvents>(new ActorEventsComparer());
    public virtual EventHub<ActorBrain, ActorEventsArgs, ActorEvents> EventHub
    {
      get { return ActorEventsHub; }
    }
    internal void SendEvent(ActorEvents e)
    {
      // Sends the event through this actor's own hub with the actor as the sender.
      ActorEventsHub.Invoke(this, new ActorEventsArgs(e));
    }

    #endregion

    #region IActorBrain interface implementation.
    public Transform Transform { get; set; }
    public GameObject GameObject { get; set; }
    public string Name { get; set; }
    public Transform PositionMarker { get; set; }
    #endregion
  }
}
