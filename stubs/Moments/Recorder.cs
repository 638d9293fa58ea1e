// Stand-in for Moments' Recorder: while recording it keeps the last bufferSize seconds of its camera's
// frames at fps (render textures; the stand-in camera draws nothing, so they stay blank). Save reads them
// into GifFrames and encodes a real GIF89a (Sdcb.SimdCodecs.Gif) on a worker thread into
// Application.persistentDataPath; the state is PreProcessing until the file is written, then OnFileSaved
// is called on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Moments.Encoder;
using UnityEngine;
using Gif = Sdcb.SimdCodecs.Gif;

namespace Moments
{
    [RequireComponent(typeof(Camera))]
    public class Recorder : MonoBehaviour
    {
        /// <summary>Called with the worker id, the file path and the saved frames.</summary>
        public Action<int, string, List<GifFrame>> OnFileSaved;

        public RecorderState State { get; private set; } = RecorderState.Paused;

        int width = 320, height = 200, fps = 15, repeat, maxFrames = 45, nextId;
        float elapsed;
        readonly Queue<RenderTexture> frames = new Queue<RenderTexture>();
        Task saving;
        int savingId;
        string savingPath;
        List<GifFrame> savingFrames;

        /// <param name="repeat">-1 plays once, 0 loops forever, n repeats n times.</param>
        /// <param name="quality">Colour sampling quality of Moments' own encoder; the quantizer used here has no such setting.</param>
        public void Setup(bool autoAspect, int width, int height, int fps, float bufferSize, int repeat, int quality)
        {
            if (State == RecorderState.PreProcessing)
            {
                Debug.LogWarning("Attempting to setup the component during the pre-processing step.");
                return;
            }
            this.width = Mathf.Max(1, width);
            this.height = autoAspect ? Mathf.Max(1, Mathf.RoundToInt(width * (float)Screen.height / Screen.width)) : Mathf.Max(1, height);
            this.fps = Mathf.Max(1, fps);
            this.repeat = repeat;
            maxFrames = Mathf.Max(1, Mathf.RoundToInt(bufferSize * this.fps));
            frames.Clear();
            elapsed = 0f;
        }

        public void Record()
        {
            if (State == RecorderState.PreProcessing) return;
            State = RecorderState.Recording;
        }

        public void Save()
        {
            if (State == RecorderState.PreProcessing)
            {
                Debug.LogWarning("Attempting to save during the pre-processing step.");
                return;
            }
            if (frames.Count == 0)
            {
                Debug.LogWarning("Nothing to save. Maybe you forgot to start the recorder?");
                return;
            }
            State = RecorderState.PreProcessing;
            savingFrames = new List<GifFrame>();
            var pixels = new List<Gif.GifAnimationFrame>();
            var duration = TimeSpan.FromSeconds(1.0 / fps);
            foreach (RenderTexture rt in frames)
            {
                var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
                RenderTexture.active = rt;
                tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                tex.Apply();
                savingFrames.Add(new GifFrame { Texture = tex });
                pixels.Add(new Gif.GifAnimationFrame(TopDown(tex.GetRawTextureData()), duration));
            }
            RenderTexture.active = null;
            frames.Clear();
            savingId = nextId++;
            savingPath = Path.Combine(Application.persistentDataPath, "GifCapture-" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".gif");
            var options = new Gif.GifEncodeOptions { LoopCount = repeat < 0 ? 1 : repeat == 0 ? 0 : repeat + 1 };
            string path = savingPath;
            int w = width, h = height;
            saving = Task.Run(() => File.WriteAllBytes(path, Gif.GifEncoder.EncodeAnimation(pixels, w, h, 3, options)));
        }

        /// <summary>Texture rows run bottom-up, GIF rows top-down.</summary>
        byte[] TopDown(byte[] rgb)
        {
            var flipped = new byte[rgb.Length];
            int row = width * 3;
            for (int y = 0; y < height; y++) Buffer.BlockCopy(rgb, y * row, flipped, (height - 1 - y) * row, row);
            return flipped;
        }

        void Update()
        {
            if (saving == null || !saving.IsCompleted) return;
            Task done = saving;
            saving = null;
            State = RecorderState.Paused;
            if (done.IsFaulted) Debug.LogError("GIF encoding failed: " + done.Exception.GetBaseException().Message);
            else OnFileSaved?.Invoke(savingId, savingPath, savingFrames);
        }

        void LateUpdate()
        {
            if (State != RecorderState.Recording) return;
            elapsed += Time.unscaledDeltaTime;
            if (elapsed < 1f / fps) return;
            elapsed = 0f;
            RenderTexture frame = frames.Count >= maxFrames ? frames.Dequeue() : new RenderTexture(width, height, 0);
            frames.Enqueue(frame);
        }

        void OnDestroy()
        {
            frames.Clear();
        }
    }
}
