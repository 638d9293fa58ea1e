/*
 * Captures periodic frames of the game into a GrabRecorder and stores them across save and load.
 * On start, SetUp creates or reuses the recorder with fixed size, rate and frame-skip settings,
 * and hooks into the day-start and end-of-day listener lists. Each end of day, Grab turns the
 * camera on for one frame while the recorder records. When a day starts and the game should end,
 * Save gives the recorder to GrabRecorderDataSystem and starts the recorder's file save. As a save
 * listener, Serialize writes each frame not yet on disk as a raw RGB24 file and returns JSON
 * listing the paths; Deserialize loads frames back into the recorder.
 */
using RG.Lanterix.Survival;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using RG.Core.SaveSystem;
using Moments;
using Moments.Encoder;
using UnityToolbag;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class GrabRecorderAdder : MonoBehaviour, ISaveable
{   
    [SerializeField]
    private SaveEvent _saveEvent;
    /// <summary>
    /// Set in Start and cleared in OnDestroy; the setter is protected, so only this class and
    /// subclasses can assign it.
    /// </summary>
    public static GrabRecorderAdder I { get; protected set; }
    public GrabRecorderDataSystem GrabRecorderDataSystem;

    private int repeat = 0;
    /// <summary>
    /// Guards SetUp so it runs once, whether Start or Deserialize reaches it first; OnDestroy
    /// resets it.
    /// </summary>
    public bool Exist = false;
    public EndOfDayListenerList ListenerList;
    public EndGameData EndGameData;
    public Camera Camera;
    public SurvivalData SurvivalData;
    private GrabRecorder _recorder;
    /// <summary>
    /// When false, SetUp, Save and the flush in OnDestroy are all skipped.
    /// </summary>
    private bool AllowRecording = true;
    /// <summary>
    /// FrameNames holds paths of raw frame files already written. Serialize writes only frames past
    /// its count, and Save deletes those files and empties the list.
    /// </summary>
    public RecordedFrames SerializationFrames = new RecordedFrames();

    private bool _saving = false;
    private Texture2D serializationTexture;

    //Config
    private bool autoAspect = true;
    /// <summary>
    /// The serialization textures take their size from the recorder's GetWidth and GetHeight, not
    /// from these two fields.
    /// </summary>
    private int width = 700;
    private int height = 338;
    private int fps = 2;
    private float bufferSize = 45f;
    private int quality = 10;
    private int framesPerColorSample = 1;
    private float minimalDifference = 0.065f; //Unused right now

    private int skippedFramesLimit = 1;

    /// <summary>
    /// Copied onto the recorder after Setup, as properties that Setup does not take.
    /// </summary>
    private bool CanSkipFrames = true;
    private int BigSkipFrameCount = 57;
    private int SmallSkipFrameCount = 25;
    private float BigSkipThreshold = 0.05f;
    private float SmallSkipThreshold = 0.03f;


    public string ID
    {
        get { return "MB_GrabRecorderAdder"; }
    }

    /// <summary>
    /// Registers in Awake, before Start. Deserialize calls SetUp itself, so loading works whether
    /// or not Start has run.
    /// </summary>
    private void Awake()
    {
        Register();
    }

    public void OnDayStarted()
    {
        if(EndGameData.RuntimeData.ShouldEndGame)
        {
            Save();
        } 
    }

    public void OnDayEnded()
    {
        Grab();
    }

    /// <summary>
    /// Registered on end of day under "Visuals". It grabs and removes itself once the game was
    /// loaded from a save or is on day 1; until then it stays registered and is checked again each
    /// end of day.
    /// </summary>
    public void OnFirstDayStarted()
    {
        if(SchedulerManager.Instance.FromSave)
        {
            Grab();
            ListenerList.UnregisterOnEndOfDay(OnFirstDayStarted, "Visuals");
        }
        //If the game started, not from save, but we started from day 1. (Because we created new save previously)
        else if(SurvivalData.CurrentDay == 1) {
            Grab();
            ListenerList.UnregisterOnEndOfDay(OnFirstDayStarted, "Visuals");
        }
    }

    private void SetUp()
    {
        if (!AllowRecording) return;
        if (Exist) return;
        Exist = true;
        // Reuses a GrabRecorder already on the object and adds one only if none exists.
        var recorder = _recorder = GetComponent<GrabRecorder>();
        if (recorder == null)
        {
            recorder = _recorder = gameObject.AddComponent<GrabRecorder>();
        }

        recorder.Setup(autoAspect, width, height, fps, bufferSize, repeat, quality, framesPerColorSample, skippedFramesLimit);
        recorder.CanSkipFrames = CanSkipFrames;
        recorder.BigSkipFrameCount = BigSkipFrameCount;
        recorder.SmallSkipFrameCount = SmallSkipFrameCount;
        recorder.BigSkipThreshold = BigSkipThreshold;
        recorder.SmallSkipThreshold = SmallSkipThreshold;

        // OnFileSaved clears _saving, which is what lets a later Save run again.
        recorder.OnFileSaved.Add(OnFileSaved);
        recorder.OnFileSaveProgress.Add(OnFileSaveProgress);

        _saving = false;
        

        ListenerList.RegisterOnDayStarted(OnDayStarted, "ChangeFinished", int.MaxValue);
        ListenerList.RegisterOnEndOfDay(OnDayEnded, "Reset", int.MaxValue, this, false);
        ListenerList.RegisterOnEndOfDay(OnFirstDayStarted, "Visuals", int.MaxValue, this, false);
        // RGB24 with no mipmaps, so each raw frame is width*height*3 bytes; at 700 by 338 that is
        // 709,800 bytes. Serialize reuses this one texture for every frame.
        serializationTexture = new Texture2D(_recorder.GetWidth(), _recorder.GetHeight(), TextureFormat.RGB24, false)
        {
            hideFlags = HideFlags.HideAndDontSave,
            wrapMode = TextureWrapMode.Clamp,
            filterMode = FilterMode.Point,
            anisoLevel = 0,
        };
    }

    private void Start()
    {
        I = this;
        SetUp();
    }

    private void OnDestroy()
    {
        if (AllowRecording) _recorder.Flush(serializationTexture);

        Unregister();
        I = null;
        Exist = false;
        ListenerList.UnregisterOnDayStarted(OnDayStarted, "ChangeFinished");
        ListenerList.UnregisterOnEndOfDay(OnDayEnded, "Reset");
        ListenerList.UnregisterOnEndOfDay(OnFirstDayStarted, "Visuals");
    }

    private void OnFileSaveProgress(int id, float progress)
    {
    }

    private void OnFileSaved(int id, string filepath, List<GifFrame> frames)
    {
        _saving = false;
    }

    public void Grab()
    {
        StartCoroutine(GrabCoroutine());
    }

    /// <summary>
    /// Record is called while the camera is on. The camera stays on through the next frame and is
    /// then turned off.
    /// </summary>
    private IEnumerator GrabCoroutine()
    {
        //We do that because otherwise start day takes too long, because of Recorder overhead. In periods of low hp levels it actually pauses the game during recording processes.
        Camera.enabled = true;
        _recorder.Record();
        yield return null;
        Camera.enabled = false;
        yield return null;
    }

    [ContextMenu("Save100")]
    public void Save100()
    {
        StartCoroutine(Grab100());
    }

    /// <summary>
    /// Requests 100 grabs, four frames apart, then saves.
    /// </summary>
    private IEnumerator Grab100()
    {
        for (int i = 0; i < 100; i++)
        {
            Grab();
            yield return null;
            yield return null;
            yield return null;
            yield return null;
        }
        Save();
    }

    [ContextMenu("Save")]
    public void Save()
    {
        if (!AllowRecording) return;
        if (_saving) return;
        _saving = true;
        if (GrabRecorderDataSystem != null)
        {
            // Done before the recorder saves, so the data system's file-saved handler is attached
            // in time.
            GrabRecorderDataSystem.SetRecorder(_recorder, this);
        }

        foreach (var framePath in SerializationFrames.FrameNames)
        {
            File.Delete(framePath);
        }
        SerializationFrames.FrameNames.Clear();
        StartCoroutine(DelayedSave());

    }

    private IEnumerator DelayedSave()
    {
        // If the recorder is still preprocessing, nothing is saved.
        if (_recorder.State == RecorderState.PreProcessing) 
            yield break;
        _recorder.Save();
        yield return null;
    }

    /// <summary>
    /// Works incrementally: frames whose index is below FrameNames.Count count as already on disk.
    /// For example, with 3 names and 5 recorded frames, only frames 3 and 4 are read back and
    /// written, as 3.t2d and 4.t2d.
    /// </summary>
    public string Serialize()
    {
        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();
        int debugFrameCount = 0;
        string returnStr = string.Empty;

        var texFrames = new List<RenderTexture>(_recorder.GetFrames());

        for (int i = SerializationFrames.FrameNames.Count; i < texFrames.Count; i ++)
        {
            // Copies the GPU render texture into the CPU texture so its raw bytes can be read.
            ToTexture2D(texFrames[i], serializationTexture);
            SerializationFrames.FrameNames.Add(SaveFrame(i, serializationTexture));
                
        }

        returnStr = JsonUtility.ToJson(SerializationFrames);


        debugFrameCount = SerializationFrames.Frames.Count;

        stopWatch.Stop();
        return returnStr;
    }

    private string SaveFrame(int i, Texture2D serializationTexture)
    {
        // Files are named by frame index, so a later save with the same index overwrites the
        // earlier file.
        string folder = StandardPaths.gifsDataDirectory + "/Raw/";
        Directory.CreateDirectory(folder);
        string filepath = folder + i.ToString() + ".t2d";
        // Raw pixel bytes with no header. Reading them back needs a texture of the same size and
        // format.
        byte[] bytes = serializationTexture.GetRawTextureData();
        var packet = new FrameSaveData { Path = filepath, Bytes = bytes };
        // Pixels are read and written on the main thread, so the files are complete when
        // Serialize returns.
        saveFile(packet);
        return filepath;
    }

    private void saveFile(object state)
    {
        var packet = (FrameSaveData)state;
        File.WriteAllBytes(packet.Path, packet.Bytes);
    }

    private void ToTexture2D(RenderTexture source, Texture2D target)
    {
        // ReadPixels reads from the active render texture into the target at its origin. The
        // active texture is reset to null afterwards.
        RenderTexture.active = source;
        target.ReadPixels(new Rect(0, 0, source.width, source.height), 0, 0);
        target.Apply();
        RenderTexture.active = null;
    }

    /// <summary>
    /// SetUp runs first so _recorder exists. Two formats are accepted: embedded encoded images in
    /// Frames, or raw files listed in FrameNames.
    /// </summary>
    public void Deserialize(string jsonData)
    {

        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();
        int debugFrameCount = 0;

        SetUp();

        SerializationFrames = JsonUtility.FromJson<RecordedFrames>(jsonData);


        if (SerializationFrames.Frames != null && SerializationFrames.Frames.Count > 0)
        {
            var tex = new Texture2D(_recorder.GetWidth(), _recorder.GetHeight(), TextureFormat.RGB24, false)
            {
                hideFlags = HideFlags.HideAndDontSave,
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Point,
                anisoLevel = 0,
            };
            foreach (var frame in SerializationFrames.Frames)
            {
                // LoadImage decodes an encoded image such as PNG and may resize the texture to
                // match it.
                tex.LoadImage(frame.Bytes);
                _recorder.AddFrame(tex);
            }

            _recorder.Flush(tex);
            debugFrameCount = SerializationFrames.Frames.Count;
            // Cleared after loading, so the next Serialize writes an empty Frames list and only
            // file paths.
            SerializationFrames.Frames.Clear();
        }
        else
        {
            
            var tex = new Texture2D(_recorder.GetWidth(), _recorder.GetHeight(), TextureFormat.RGB24, false)
            {
                hideFlags = HideFlags.HideAndDontSave,
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Point,
                anisoLevel = 0,
            };
            foreach (var frame in SerializationFrames.FrameNames)
            {

                try
                {
                    byte[] data = File.ReadAllBytes(frame);
                    // Each file must hold exactly the byte count of this RGB24 texture at the
                    // recorder's current size.
                    tex.LoadRawTextureData(data);
                    tex.Apply();
                    _recorder.AddFrame(tex);
                }
                catch (DirectoryNotFoundException e)
                {
                    Debug.LogErrorFormat("GIF deserialization. Gracefully handled: {0}", e.Message);
                }
                catch (FileNotFoundException e)
                {
                    Debug.LogErrorFormat("GIF deserialization. Gracefully handled: {0}", e.Message);
                }

            }
            _recorder.Flush(tex);
            // Counts listed names, including any whose files were missing.
            debugFrameCount = SerializationFrames.FrameNames.Count;
        }

        stopWatch.Stop();

        Debug.LogFormat("Grab recorder Deserialization. Frames: {0}, Time: {1}", debugFrameCount, stopWatch.ElapsedMilliseconds);
    }

    public void Register()
    {
        _saveEvent.RegisterListener(this);
    }

    public void Unregister()
    {
        _saveEvent.UnregisterListener(this);
    }

    public void ResetData()
    {
        
    }
}

/// <summary>
/// Stores bytes as a Base64 string so JsonUtility can serialize them. Each get decodes a new array.
/// </summary>
[Serializable]
public class ByteArrayContainer
{
    public string Base64;
    public byte[] Bytes
    {
        get { return Convert.FromBase64String(Base64); }
        set { Base64 = Convert.ToBase64String(value); }
    }
}

[Serializable]
public class RecordedFrames
{
    /// <summary>
    /// Frames carries embedded encoded images; FrameNames carries paths to raw files written by
    /// SaveFrame.
    /// </summary>
    public List<ByteArrayContainer> Frames = new List<ByteArrayContainer>();
    public List<string> FrameNames = new List<string>();
  
}

/// <summary>
/// Passed to saveFile as an object and cast back there.
/// </summary>
[Serializable]
public class FrameSaveData
{
    public byte[] Bytes;
    public string Path;
}
