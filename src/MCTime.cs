using UnityEngine;
/// <summary>
/// Time.timeScale is the product of three independent factors, so one system cannot undo another's
/// pause.
/// </summary>
public static class MCTime
{
    #region Private Static Variables

    private static float _pauseTimeScale = 1;
    private static float _introductionTimeScale = 1;
    private static float _bulletTimeScale = 1;

    #endregion

    #region Public Properties


    /// <summary>
    /// Time scale used when the game is paused.
    /// </summary>
    public static float PauseTimeScale
    {
        get { return _pauseTimeScale; }
        set
        {
            _pauseTimeScale = value;
            // For example pause 0 with bullet time 0.5 gives 0; setting pause back to 1 gives 0.5.
            Time.timeScale = _pauseTimeScale * _introductionTimeScale * _bulletTimeScale;
        }
    }


    /// <summary>
    /// Time scale used when the game is in the introduction.
    /// </summary>
    public static float IntroductionTimeScale
    {
        get { return _introductionTimeScale; }
        set
        {
            _introductionTimeScale = value;
            Time.timeScale = _pauseTimeScale * _introductionTimeScale * _bulletTimeScale;
        }
    }


    /// <summary>
    /// Bullet time scale.
    /// </summary>
    public static float BulletTimeScale
    {
        get { return _bulletTimeScale; }
        set
        {
            _bulletTimeScale = value;
            Time.timeScale = _pauseTimeScale * _introductionTimeScale * _bulletTimeScale;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Resets the time scale.
    /// </summary>
    public static void ResetTimeScale()
    {
        // Setting time scales to one.
        _pauseTimeScale = 1;
        _introductionTimeScale = 1;
        _bulletTimeScale = 1;
        // Clears all three factors together; any pause or slow motion still active is dropped.
        Time.timeScale = 1;
    }

    #endregion

    /// <summary>
    /// The effective Unity time scale, read-only; set the individual factors instead.
    /// </summary>
    public static float timeScale
    {
        get
        {
            return Time.timeScale;
        }
    }
}
