namespace RG.Lanterix.Opening
{
  using RG.Lanterix.Common;
  using UnityEngine;
  using FMODUnity;

  /// <summary>
  /// Holds the splash state. SplashVisible goes false after the timeout, a key press or the
  /// optional timer.
  /// </summary>
  public class SplashManager : MonoBehaviour
  {
    /// <summary>
    /// The last instance to Awake replaces any earlier one.
    /// </summary>
    public static SplashManager Instance; // SINGLETON!
    [SerializeField, EventRef]
    private string _backgroundMusic; // background music played when splash screen starts
    [SerializeField]
    private GameObject _splashScreen;
    [SerializeField]
    private GameObject _loadingScreen;
    [SerializeField]
    private bool _useTimeout; // time out splash screen when this value is toggled and n seconds have passed
    [SerializeField]
    private bool _useSplashScreenTimeOut; // splash screen switches when its ready (n seconds have passed)

    private float _startTime;
    [SerializeField]
    private float _timeoutInSeconds = 1;

    [SerializeField]
    private bool _allowClickAway = true;
    [SerializeField]
    private float _splashScreenTimeout = 10; // seconds the splash screen (or any screen) stays on

    public bool SplashVisible { get; set; }

    private void Awake()
    {
      Instance = this;
      SplashVisible = true; // turn on the splash screen

      // Start time for the _useTimeout check in Update.
      _startTime = Time.time;

      // An empty event ref skips playback.
      if (!string.IsNullOrEmpty(_backgroundMusic))
      {
        RuntimeManager.PlayOneShot(_backgroundMusic);
      }

      if (_useSplashScreenTimeOut)
      {
        // Runs by method name, so renaming FinishSplash would silently stop this timer.
        Invoke("FinishSplash", _splashScreenTimeout);
      }
    }

    /// <summary>
    /// Marks the splash screen as finished.
    /// </summary>
    public void FinishSplash()
    {
      SplashVisible = false;
    }

    private void Update()
    {
      // With click-away off, only the Invoke timeout can hide the splash.
      if (!_allowClickAway)
      {
        return;
      }

      // For example, with _useTimeout on and 1 second, the splash closes on the first frame more
      // than 1 second after Awake, even without input.
      if (Input.anyKeyDown || (_useTimeout && Time.time - _startTime > _timeoutInSeconds))
      {
        // The loading screen is shown only if levels are still loading; otherwise the splash just
        // ends.
        if (!Singleton<GameManager>.Instance.LoadingManager.LevelsLoaded)
        {
          // Switch from splash screen to loading screen.
          _splashScreen.SetActive(false);
          _loadingScreen.SetActive(true);
        }

        SplashVisible = false;
      }
    }

  }
}
