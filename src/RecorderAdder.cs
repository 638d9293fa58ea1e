/*
 * Adds or reuses a Recorder on start, configures it from the public fields and starts recording
 * when AllowRecording is set. Save waits SavingDelay seconds, then saves the gif, and the
 * file-saved callback clears the saving flag and restarts recording.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Moments;
using Moments.Encoder;

public class RecorderAdder:MonoBehaviour
{
    // Modify here to setting the gif
    public bool AllowRecording = false;
    public int repeat = 0;
    public bool autoAspect = true;
    public int width = 600;
    public int height = 338;
    public int fps = 24;
    public float bufferSize = 4.0f;
    public int quality = 1;

    // some code setting
    public float SavingDelay = 1.0f;

    public static RecorderAdder I { get; protected set; }
    public static bool Exist = false;
    

    void Start()
    {
        I = this;

        if(AllowRecording)
        {
            Exist = true;

            // Get a Recorder
            var R = _recorder = GetComponent<Recorder>();
            // If there's no recorder, automatically add one
            if(R == null) R = _recorder = gameObject.AddComponent<Recorder>();

            // Setting up
            R.Setup(autoAspect, width, height, fps, bufferSize, repeat, quality);
            // Setting when gif shot save
            R.OnFileSaved = OnFileSaved;

            R.Record();

            _saving = false;
        }
    }

    void OnDestroy()
    {
        I = null;
        Exist = false;
    }

    void OnFileSaved(int id, string filepath, List<GifFrame> frames)
    {
        _saving = false;
        if(AllowRecording)
        {
            _recorder.Record();
        }
    }

    public void Save()
    {
        if(!AllowRecording) return;

        // Ignores repeated calls until OnFileSaved clears the flag.
        if(_saving) return;

        _saving = true;
        StartCoroutine(DelayedSave());
    }

    IEnumerator DelayedSave()
    {
        // With the default 1.0, the recorder keeps capturing for about one second after Save is
        // called.
        yield return new WaitForSeconds(SavingDelay);

        if(_recorder.State == RecorderState.PreProcessing)
        {
            yield break;
        }
        _recorder.Save();
    }

    Recorder _recorder;
    bool _saving = false;
}
