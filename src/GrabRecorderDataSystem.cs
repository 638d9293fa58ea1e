/*
 * Tracks one GIF save for a recorder. SetRecorder resets the state and subscribes to progress and
 * a one-time file-saved event. On save it records the path and frames, sets Ready and raises
 * OnReady. DeleteGIF deletes the file at once when ready, or defers it until the save finishes.
 * Clear frees frames and recorder memory and detaches handlers.
 */
using Moments;
using Moments.Encoder;
using RG.Lanterix.Scavenge;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityToolbag;

[CreateAssetMenu(fileName = "GrabRecorderDataSystem", menuName = "Share2Socials/GrabRecorderDataSystem")]

public class GrabRecorderDataSystem : ScriptableObject
{
    public GenericEvent<float> OnProgressChanged = new GenericEvent<float>();
    public GenericEvent OnReady = new GenericEvent();
    private GrabRecorder _recorder;
    private GrabRecorderAdder _recorderAdder;
    public string Path
    {
        get
        {
            // Before a save completes, this falls back to a fixed file name in the gifs folder.
            if (string.IsNullOrEmpty(_path))
            {
                return StandardPaths.gifsDataDirectory + "\\" + "valhalla.gif";
            }
            return _path;
        }
    }
    private string _path;
    private float _progress;
    private bool _ready;
    private List<GifFrame> _frames;
    public bool Ready
    {
        get { return _ready; }
    }

    public float Progress
    {
        get { return _progress; }
    }

    public List<GifFrame> Frames
    {
        get { return _frames; }
    }
    public void SetRecorder(GrabRecorder recorder, GrabRecorderAdder adder)
    {
        _path = string.Empty;
        _progress = 0;
        _ready = false;

        _recorderAdder = adder;
        _recorder = recorder;
        _recorder.OnFileSaved.AddOneTime(OnFileSaved);
        // This handler stays attached until OnFileSaved removes it.
        _recorder.OnFileSaveProgress.Add(OnFileSaveProgress);
    }

    public void Clear()
    {
        _path = string.Empty;
        _progress = 0;
        _ready = false;

        if (_frames != null)
        {
            foreach (var frame in _frames)
            {
                frame.Flush();
            }
        }
        _frames = null;

        _recorderAdder = null;

        if (_recorder != null) 
        {
            _recorder.FlushMemory(true);
            _recorder.OnFileSaved.Remove(OnFileSaved);
            _recorder.OnFileSaveProgress.Remove(OnFileSaveProgress);
            _recorder = null;
        }
    }

    public void DeleteGIF()
    {
        if (Ready)
        {
            if (string.IsNullOrEmpty(_path))
            {
                Clear();
                return;
            }

            File.Delete(_path);

            Clear();
        }
        else
        {
            // If not ready and no recorder is set, nothing happens.
            if (_recorder != null)
            {
                // Deletes the path the recorder reports once its save finishes.
                _recorder.OnFileSaved.AddOneTime((i, s, f) => DeleteGIF(s));
            }
        }
    }
    public void DeleteGIF(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            Clear();
            return;
        }

        File.Delete(path);

        Clear();
      
    }

    private void OnFileSaveProgress(int id, float progress)
    {
        _progress = progress;
        OnProgressChanged.Invoke(_progress);
    }

    private void OnFileSaved(int id, string filepath, List<GifFrame> frames)
    {
        _path = filepath;
        _recorder.OnFileSaveProgress.Remove(OnFileSaveProgress);
        _ready = true;
        _frames = frames;
        OnReady.Invoke();
    }
}
