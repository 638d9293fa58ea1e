/*
 * Tests for the GIF recording path: the GrabRecorder's frame buffer and frame skipping, the saving
 * of a GIF, deletion through GrabRecorderDataSystem, loading saved raw frames into a
 * GrabRecorderAdder, and how GIFPreviewWindow handles button states. Each test builds its objects
 * on the fresh engine and data folder from SocialsWorld. Tests that save wait with StepUntil,
 * because encoding finishes on a worker thread. The Errors list gathers every logged message that
 * is not a plain log, so tests can assert on expected errors.
 */
using System.IO;
using System.Linq;
using Moments;
using RG.Core.SaveSystem;
using RG.Lanterix.Socials;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.UI;
using UnityToolbag;
using Xunit;
using Gif = Sdcb.SimdCodecs.Gif;

namespace Lanterix.Tests.Socials
{
    /// <summary>The rules and error paths the recording and preview rest on.</summary>
    public class SocialsRuleTests : SocialsWorld
    {
        /// <summary>
        /// Every test here that records uses this one setup on a new camera named GifCamera, so the
        /// expected counts in each test depend on these Setup arguments.
        /// </summary>
        static GrabRecorder Recorder()
        {
            var recorder = Add<Camera>("GifCamera").gameObject.AddComponent<GrabRecorder>();
            recorder.Setup(false, 4, 2, 2, 2f, -1, 1, 1, 1);
            return recorder;
        }

        /// <summary>
        /// Five frames are offered (four Record calls and one AddFrame), but only 4 stay in the
        /// buffer. Saving keeps 3 of them once frames that match the last kept one are dropped, and
        /// the written GIF has 3 frames and no loop count.
        /// </summary>
        [Fact]
        public void TheGrabRecorderKeepsItsLastBufferAndLeavesOutFramesLikeTheLastKeptOne()
        {
            GrabRecorder recorder = Recorder();
            (recorder.CanSkipFrames, recorder.SmallSkipFrameCount, recorder.BigSkipFrameCount, recorder.SmallSkipThreshold) = (true, 1, 100, 0.5f);
            // 24 bytes fill a 4 by 2 RGB24 texture at 3 bytes per pixel, and each byte is 255, so
            // every pixel is white.
            var white = new Texture2D(4, 2, TextureFormat.RGB24, false);
            white.LoadRawTextureData(Enumerable.Repeat((byte)255, 24).ToArray());
            recorder.Record();
            recorder.Record();
            recorder.Record();
            recorder.AddFrame(white);
            recorder.Record();
            Assert.Equal(4, recorder.GetFrames().Count());

            string path = null;
            int kept = 0;
            // The callback records the written path and the number of kept frames; a non-null path
            // tells the test the file exists.
            recorder.OnFileSaved.Add((id, file, frames) => (path, kept) = (file, frames.Count));
            recorder.Save();
            // Recording while the save is still pre-processing must be refused, and the error it
            // logs is checked at the end.
            recorder.Record();
            Assert.True(StepUntil(() => path != null));
            Gif.GifInfo info = Gif.GifDecoder.ReadInfo(File.ReadAllBytes(path));
            Assert.Equal((3, 3, (int?)null), (kept, info.FrameCount, info.LoopCount));
            Assert.Contains("Attempting to record during the pre-processing step.", Errors);
        }

        /// <summary>
        /// Deleting before the file is written must not cancel the save. Once the recorder is
        /// Paused, no .gif file is left, the data system is not Ready, and both its frames and the
        /// recorder's are gone.
        /// </summary>
        [Fact]
        public void DeletingTheGifBeforeItIsWrittenDeletesItOnceSavedAndFreesTheFrames()
        {
            GrabRecorder recorder = Recorder();
            recorder.Record();
            var gif = ScriptableObject.CreateInstance<GrabRecorderDataSystem>();
            gif.SetRecorder(recorder, null);
            recorder.Save();
            gif.DeleteGIF();

            // Paused is the sign that saving, and the deletion that waits on it, has finished.
            Assert.True(StepUntil(() => recorder.State == RecorderState.Paused));
            Assert.Empty(Directory.GetFiles(StandardPaths.gifsDataDirectory, "*.gif"));
            Assert.False(gif.Ready);
            Assert.Null(gif.Frames);
            Assert.Empty(recorder.GetFrames());
        }

        /// <summary>
        /// The preview window is created only after the data system is Ready. When it wakes it must
        /// show the first frame's texture.
        /// </summary>
        [Fact]
        public void APreviewThatWakesAfterTheGifIsReadyTakesItsFrames()
        {
            GrabRecorder recorder = Recorder();
            recorder.Record();
            var gif = ScriptableObject.CreateInstance<GrabRecorderDataSystem>();
            gif.SetRecorder(recorder, null);
            recorder.Save();
            Assert.True(StepUntil(() => gif.Ready));

            // Preview builds the window inactive and then turns it on, so its wake runs after the
            // GIF is ready.
            Assert.Same(gif.Frames[0].Texture, Preview(gif).RawImage.texture);
        }

        /// <summary>
        /// Only 1.t2d is written to disk, so 0.t2d is missing. Loading the save must keep the
        /// single readable frame and log a handled deserialization error.
        /// </summary>
        [Fact]
        public void ALoadedSaveWithAMissingRawFrameKeepsTheOthers()
        {
            string raw = Path.Combine(StandardPaths.gifsDataDirectory, "Raw");
            Directory.CreateDirectory(raw);
            // The file is zero-filled and sized by the test; only its presence matters here.
            File.WriteAllBytes(Path.Combine(raw, "1.t2d"), new byte[700 * 394 * 3]);
            var save = Data<SaveEvent>();
            GrabRecorderAdder adder = DayRecorder(save, ScriptableObject.CreateInstance<EndOfDayListenerList>(), EndGame(), true);
            // Backslashes are doubled so that Windows paths survive as JSON string escapes.
            string names = string.Join(",", new[] { "0.t2d", "1.t2d" }.Select(f => "\"" + Path.Combine(raw, f).Replace("\\", "\\\\") + "\""));
            // The loaded data is keyed by MB_GrabRecorderAdder; SendData then hands it to the
            // adder that is listening on this save event.
            save.SetLoadedData("{MB_GrabRecorderAdder:{\"Frames\":[],\"FrameNames\":[" + names + "]}}");
            save.SendData();

            Assert.Single(adder.GetComponent<GrabRecorder>().GetFrames());
            Assert.Contains(Errors, e => e.StartsWith("GIF deserialization. Gracefully handled"));
        }

        /// <summary>
        /// While the canvas is hidden, the setters only store a state. RefreshInteractable applies
        /// the stored states (Facebook and Twitter off, Save and Exit on). Once the canvas is
        /// shown, a setter takes effect at once.
        /// </summary>
        [Fact]
        public void ThePreviewKeepsButtonStatesWhileHiddenAndAppliesThemOnRefresh()
        {
            var window = Preview(ScriptableObject.CreateInstance<GrabRecorderDataSystem>());
            Button Button(string name) => Add<Button>(name);
            (window.FacebookButton, window.TwitterButton, window.SaveButton, window.ExitButton) = (Button("Facebook"), Button("Twitter"), Button("Save"), Button("Exit"));
            (window.TwitterPinMenuOk, window.TwitterPinMenuExit, window.TwitterTextMenuOk, window.TwitterTextMenuExit) = (Button("PinOk"), Button("PinExit"), Button("TextOk"), Button("TextExit"));
            window.FacebookButtonInteractable = false;
            window.SaveButtonInteractable = true;
            Assert.True(window.FacebookButton.interactable);

            // Exit is turned off directly, to show that the refresh overwrites it with the stored
            // state.
            window.ExitButton.interactable = false;
            window.RefreshInteractable();
            Assert.False(window.FacebookButton.interactable);
            Assert.False(window.TwitterButton.interactable);
            Assert.True(window.SaveButton.interactable && window.ExitButton.interactable);
            window.Canvas.enabled = true;
            window.FacebookButtonInteractable = true;
            Assert.True(window.FacebookButton.interactable);
        }
    }
}
