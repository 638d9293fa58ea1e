/*
 * Holds the autosave and canvas zoom settings as a ScriptableObject, and serves them through
 * static properties that all read one cached instance. The first read of Settings fills the cache
 * through LoadOrCreate, and a later read does so again whenever the cached reference compares
 * equal to null.
 */
using UnityEngine;

/// <summary>
/// Global settings specific to the Node Editor Framework.
/// </summary>
public class NodeEditorSettings : ScriptableObject
{
    [SerializeField]
    [Header("Autosave")]
    [Tooltip("Main autosave interval. 0 - no autosave. (int seconds)")]
    private int _mainAutosaveInterval = 60;

    [SerializeField]
    [Tooltip("How often autosaves should be created (in seconds).")]
    private int[] _autosaveIntervals = { 350 };

    [SerializeField]
    [Header("Canvas Settings")]
    [Range(1f, 100f)]
    private float _maxZoomDistance = 3f;

    private const string NodeEditorSettingsPath = "/Settings/NodeEditorSettings.asset";
    private static NodeEditorSettings _settings;

    public static NodeEditorSettings Settings
    {
        get
        {
            // Unity's overloaded == also counts a destroyed object as null, so a destroyed cached
            // instance is fetched again through LoadOrCreate.
            if (_settings == null)
            {
                _settings = LoadOrCreate();
            }
            return _settings;
        }
    }

    public static int[] AutosaveIntervals { get { return Settings._autosaveIntervals; } }
    public static float MaxZoomDistance { get { return Settings._maxZoomDistance; } }
    public static int MainAutosaveInterval { get { return Settings._mainAutosaveInterval; } }

    public static NodeEditorSettings LoadOrCreate()
    {
        return null;
    }
}
