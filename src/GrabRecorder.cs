using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Moments;
using Moments.Encoder;
using RG.Lanterix.Scavenge;
using UnityEngine;
using UnityToolbag;
using Gif = Sdcb.SimdCodecs.Gif;

/// <summary>
/// Keeps one frame of its camera for each Record call, the last fps × bufferSize of them, and on
/// Save encodes them into a GIF. Unlike Moments' Recorder it grabs only when asked, so the camera
/// can stay disabled between grabs.
/// </summary>
[RequireComponent(typeof(Camera))]
public class GrabRecorder : MonoBehaviour
{
    #region Frame skipping
    /// <summary>
    /// When saving more than SmallSkipFrameCount frames (BigSkipFrameCount for the bigger
    /// threshold), a frame whose colours differ from the last kept one by less than the threshold
    /// (0 to 1) is left out, and the kept frame is shown for its time as well.
    /// </summary>
    public bool CanSkipFrames;
    public int BigSkipFrameCount;
    public int SmallSkipFrameCount;
    public float BigSkipThreshold;
    public float SmallSkipThreshold;
    #endregion

    /// <summary>
    /// Called with the save's id and its progress, 0 to 1.
    /// </summary>
    public GenericEvent<int, float> OnFileSaveProgress = new GenericEvent<int, float>();

    /// <summary>
    /// Called with the save's id, the GIF's path and its frames, whose textures the receiver frees.
    /// </summary>
    public GenericEvent<int, string, List<GifFrame>> OnFileSaved = new GenericEvent<int, string, List<GifFrame>>();

    public RecorderState State { get; private set; } = RecorderState.Paused;

    private Camera _camera;
    private readonly List<RenderTexture> _frames = new List<RenderTexture>();
    private int _width = 320;
    private int _height = 200;
    private int _fps = 15;
    private int _maxFrameCount = 1;
    private int _repeat;
    private int _quality = 1;
    private int _framesPerColorSample = 1;
    private int _skippedFramesLimit = 1;
    private int _nextSaveId;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
    }

    /// <param name="autoAspect">Takes the height from the width and the screen's aspect.</param>
    /// <param name="repeat">-1 plays once, 0 loops forever, n repeats n times.</param>
    /// <param name="quality">Step between the pixels compared when skipping frames; 1 compares all.</param>
    /// <param name="framesPerColorSample">Kept frames after which the frame compared against is renewed.</param>
    /// <param name="skippedFramesLimit">Most frames left out one after another.</param>
    public void Setup(bool autoAspect, int width, int height, int fps, float bufferSize, int repeat, int quality, int framesPerColorSample, int skippedFramesLimit)
    {
        if (State == RecorderState.PreProcessing)
        {
            Debug.LogWarning("Attempting to setup the component during the pre-processing step.");
            return;
        }

        _width = Mathf.Max(1, width);
        _height = autoAspect ? Mathf.Max(1, Mathf.RoundToInt(_width * (float)Screen.height / Screen.width)) : Mathf.Max(1, height);
        _fps = Mathf.Max(1, fps);
        _maxFrameCount = Mathf.Max(1, Mathf.RoundToInt(bufferSize * _fps));
        _repeat = repeat;
        _quality = Mathf.Max(1, quality);
        _framesPerColorSample = Mathf.Max(1, framesPerColorSample);
        _skippedFramesLimit = skippedFramesLimit;
        FlushMemory(false);
    }

    public int GetWidth()
    {
        return _width;
    }

    public int GetHeight()
    {
        return _height;
    }

    public IEnumerable<RenderTexture> GetFrames()
    {
        return _frames.ToArray();
    }

    /// <summary>
    /// Renders the camera once into a new frame, even while the camera is disabled.
    /// </summary>
    public void Record()
    {
        if (State == RecorderState.PreProcessing)
        {
            Debug.LogWarning("Attempting to record during the pre-processing step.");
            return;
        }

        var frame = new RenderTexture(_width, _height, 24);
        RenderTexture target = _camera.targetTexture;
        _camera.targetTexture = frame;
        _camera.Render();
        _camera.targetTexture = target;
        Push(frame);
    }

    /// <summary>
    /// Adds a frame copied from the texture, as one loaded from a save.
    /// </summary>
    public void AddFrame(Texture2D texture)
    {
        if (State == RecorderState.PreProcessing)
        {
            Debug.LogWarning("Attempting to add a frame during the pre-processing step.");
            return;
        }

        var frame = new RenderTexture(_width, _height, 24);
        Graphics.Blit(texture, frame);
        Push(frame);
    }

    /// <summary>
    /// Frees a texture that frames were read into or loaded from; the frames stay.
    /// </summary>
    public void Flush(Texture2D texture)
    {
        if (texture != null)
        {
            Destroy(texture);
        }
    }

    /// <summary>
    /// Frees and forgets the recorded frames; with collect the freed memory is collected at once.
    /// </summary>
    public void FlushMemory(bool collect)
    {
        if (State == RecorderState.PreProcessing)
        {
            Debug.LogWarning("Attempting to flush the memory during the pre-processing step.");
            return;
        }

        foreach (var frame in _frames)
        {
            Destroy(frame);
        }
        _frames.Clear();

        if (collect)
        {
            GC.Collect();
        }
    }

    /// <summary>
    /// Encodes the frames into a GIF under StandardPaths.gifsDataDirectory; the frames are kept.
    /// </summary>
    public void Save()
    {
        if (State == RecorderState.PreProcessing)
        {
            Debug.LogWarning("Attempting to save during the pre-processing step.");
            return;
        }

        if (_frames.Count == 0)
        {
            Debug.LogWarning("Nothing to save. Maybe you forgot to record?");
            return;
        }

        State = RecorderState.PreProcessing;
        StartCoroutine(PreProcessAndEncode(_nextSaveId++));
    }

    /// <summary>
    /// Reads one frame a game frame, reporting progress, then encodes on a worker thread; the last
    /// step of the progress is the encoding.
    /// </summary>
    private IEnumerator PreProcessAndEncode(int id)
    {
        int count = _frames.Count;
        bool skip = CanSkipFrames && count > SmallSkipFrameCount;
        float threshold = count > BigSkipFrameCount ? BigSkipThreshold : SmallSkipThreshold;

        var gifFrames = new List<GifFrame>();
        var rawFrames = new List<byte[]>();
        var lengths = new List<int>();
        byte[] reference = null;
        int keptSinceSample = 0;
        int skippedInRow = 0;

        for (int i = 0; i < count; i++)
        {
            var texture = new Texture2D(_width, _height, TextureFormat.RGB24, false);
            RenderTexture.active = _frames[i];
            texture.ReadPixels(new Rect(0, 0, _width, _height), 0, 0);
            texture.Apply();
            RenderTexture.active = null;

            byte[] pixels = texture.GetRawTextureData();
            // The first and last frames are always kept.
            if (skip && reference != null && i < count - 1 && skippedInRow < _skippedFramesLimit
                && Difference(reference, pixels) < threshold)
            {
                skippedInRow++;
                lengths[lengths.Count - 1]++;
                Destroy(texture);
            }
            else
            {
                skippedInRow = 0;
                gifFrames.Add(new GifFrame { Texture = texture });
                rawFrames.Add(pixels);
                lengths.Add(1);
                if (reference == null || ++keptSinceSample >= _framesPerColorSample)
                {
                    reference = pixels;
                    keptSinceSample = 0;
                }
            }

            OnFileSaveProgress.Invoke(id, (i + 1f) / (count + 1f));
            yield return null;
        }

        var animation = new List<Gif.GifAnimationFrame>(gifFrames.Count);
        for (int i = 0; i < gifFrames.Count; i++)
        {
            animation.Add(new Gif.GifAnimationFrame(TopDown(rawFrames[i]), TimeSpan.FromSeconds(lengths[i] / (double)_fps)));
        }

        string path = Path.Combine(StandardPaths.gifsDataDirectory, "Lanterix-" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".gif");
        var options = new Gif.GifEncodeOptions { LoopCount = _repeat < 0 ? 1 : _repeat == 0 ? 0 : _repeat + 1 };
        int width = _width, height = _height;
        Task encoding = Task.Run(() => File.WriteAllBytes(path, Gif.GifEncoder.EncodeAnimation(animation, width, height, 3, options)));

        while (!encoding.IsCompleted)
        {
            yield return null;
        }

        State = RecorderState.Paused;
        if (encoding.IsFaulted)
        {
            Debug.LogError("GIF encoding failed: " + encoding.Exception.GetBaseException().Message);
            yield break;
        }

        OnFileSaveProgress.Invoke(id, 1f);
        OnFileSaved.Invoke(id, path, gifFrames);
    }

    /// <summary>
    /// The mean difference of the channels of every quality-th pixel of two RGB24 frames, 0 for
    /// equal and 1 for black against white.
    /// </summary>
    private float Difference(byte[] a, byte[] b)
    {
        long sum = 0;
        int count = 0;
        for (int i = 0; i + 2 < a.Length; i += 3 * _quality, count++)
        {
            sum += Math.Abs(a[i] - b[i]) + Math.Abs(a[i + 1] - b[i + 1]) + Math.Abs(a[i + 2] - b[i + 2]);
        }
        return count == 0 ? 0f : sum / (count * 3f * 255f);
    }

    /// <summary>
    /// Texture rows run bottom-up, GIF rows top-down.
    /// </summary>
    private byte[] TopDown(byte[] rgb)
    {
        var flipped = new byte[rgb.Length];
        int row = _width * 3;
        for (int y = 0; y < _height; y++)
        {
            Buffer.BlockCopy(rgb, y * row, flipped, (_height - 1 - y) * row, row);
        }
        return flipped;
    }

    /// <summary>
    /// Beyond the buffer's length the oldest frame is dropped.
    /// </summary>
    private void Push(RenderTexture frame)
    {
        _frames.Add(frame);
        if (_frames.Count > _maxFrameCount)
        {
            Destroy(_frames[0]);
            _frames.RemoveAt(0);
        }
    }

    private void OnDestroy()
    {
        State = RecorderState.Paused;
        FlushMemory(false);
    }
}
