using UnityEngine;

/// <summary>
/// Class for setting GuidManager configuration. You can find it in project assets - Settings - GuidManagerSettings.asset.
/// By default it is close to XMLID standard.
/// </summary>
public class GuidManagerSettings : ScriptableObject
{
    private const string GUID_EDITOR_SETTINGS_PATH = "/Settings/GuidManagerSettings.asset";

    [SerializeField]
    private bool _allowAllCharacters = false;
    [SerializeField]
    private string _allowedPattern = "^[\\w\\d_-]+$";
    /// <summary>
    /// The complement of AllowedPattern, matching any single character the allowed set excludes.
    /// </summary>
    [SerializeField]
    private string _forbiddenSignsPatter = "[^\\w\\d_-]";
    [SerializeField]
    private char _replacementCharacterForForbiddenSigns = '_';

    
    private static GuidManagerSettings _settings;


    //static properties
    public static GuidManagerSettings Settings
    {
        get
        {
            if(_settings == null)
            {
                _settings = LoadOrCreate();
            }

            return _settings;
        }
    }

    //properties
    public string AllowedPattern
    {
        get
        {
            return _allowedPattern;
        }
    }

    public string ForbiddenSignsPatter
    {
        get
        {
            return _forbiddenSignsPatter;
        }
    }

    public bool AllowAllCharacters
    {
        get
        {
            return _allowAllCharacters;
        }
    }

    public char ReplacementCharacterForForbiddenSigns
    {
        get
        {
            return _replacementCharacterForForbiddenSigns;
        }
    }

    /// <summary>
    /// Loads the settings asset from Resources; where none exists, settings with the defaults are created.
    /// </summary>
    public static GuidManagerSettings LoadOrCreate()
    {
        GuidManagerSettings settings = Resources.Load<GuidManagerSettings>(nameof(GuidManagerSettings));
        return settings != null ? settings : CreateInstance<GuidManagerSettings>();
    }
}
