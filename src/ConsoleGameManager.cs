/*
 * Keeps a single ConsoleGameManager alive across scene loads. The first Awake claims a static
 * flag, marks its object to survive scene changes, publishes itself through I, and subscribes to
 * Rewired controller connect and pre-disconnect events. Any later copy destroys its own object.
 * The surviving instance also holds the current console user and a rich-presence manager.
 */
using UnityEngine;
using RG.Core.SaveSystem;

public class ConsoleGameManager : MonoBehaviour
{
    #region Properties
    public RG.Core.SaveSystem.ConsoleUser ConsoleUser { get { return _consoleUser; } set { _consoleUser = value; } }
    #endregion

    #region RichPresence
    public RichPresenceManager richPresence = new RichPresenceManager();
    #endregion

    private RG.Core.SaveSystem.ConsoleUser _consoleUser;
    #region Singleton
    public static ConsoleGameManager I = null;

    public static bool forceNewUser = false;
    /// <summary>
    /// Private and set only in Awake, so once the first instance has run, every later instance
    /// destroys its object.
    /// </summary>
    private static bool alreadyInitialized = false;

    void Awake()
    {
        // Do not destroy this entity when moving between scenes.
        if (!alreadyInitialized)
        {
            alreadyInitialized = true;
            DontDestroyOnLoad(gameObject);
            I = this;

            Rewired.ReInput.ControllerConnectedEvent += ReInput_ControllerConnectedEvent;
            Rewired.ReInput.ControllerPreDisconnectEvent += ReInput_ControllerPreDisconnectEvent;
            
        }
        else
        {
            Destroy(gameObject);
        }
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        
    }

    void ReInput_ControllerConnectedEvent(Rewired.ControllerStatusChangedEventArgs obj)
    {
        
    }

    void ReInput_ControllerPreDisconnectEvent(Rewired.ControllerStatusChangedEventArgs obj)
    {
        
    }
}
