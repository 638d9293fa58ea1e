/*
 * Checks the social and UI helper components one at a time, each test building only the objects it
 * needs with the SocialsWorld helpers (Data, Add, Set, Get, DayRecorder, EndGame, EndDay,
 * StepUntil) and driving them through EngineLoop steps. Day-recording tests fire end-of-day and
 * day-start notifications and then check the grabbed frames, the save round trip and the encoded
 * GIF, with its size, frame count and preview. The rest check time scales, the console manager
 * instance, fonts, localized text and small view components, mostly against worked numbers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using Moments;
using Moments.Encoder;
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.Menu;
using RG.Lanterix.Socials;
using RG.Lanterix.Survival;
using Rewired.Components;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;
using Gif = Sdcb.SimdCodecs.Gif;

namespace Lanterix.Tests.Socials
{
    /// <summary>The jobs of day recording, time dilation, the console's user, fonts and the small views, one test each.</summary>
    public class SocialsJobTests : SocialsWorld
    {
        [Fact]
        public void TheDayRecorderGrabsAFrameADayAndGetsItsFramesBackFromTheSave()
        {
            // _addSaveFileVersion is off for this first save.
            var save = Data<SaveEvent>("{\"_dataTag\":\"game\",\"_addSaveFileVersion\":false}");
            var days = ScriptableObject.CreateInstance<EndOfDayListenerList>();
            GrabRecorderAdder adder = DayRecorder(save, days, EndGame());
            // One step before the first day ends, so the recorder has started.
            EngineLoop.Step();
            // Two days end, so two frames are expected.
            EndDay(days);
            EndDay(days);

            var recorder = adder.GetComponent<GrabRecorder>();
            Assert.Equal(2, recorder.GetFrames().Count());
            Assert.False(adder.Camera.enabled);
            string json = save.CollectData();
            // Each frame file must hold raw bytes for a 700 × 394 image at 3 bytes a pixel: 700 ×
            // 394 × 3 = 827,400. StepUntil steps until that holds.
            Assert.True(StepUntil(() => adder.SerializationFrames.FrameNames.All(f => File.Exists(f) && new FileInfo(f).Length == 700 * 394 * 3)));

            // A new world, and a new recorder built with the last argument true, is given the
            // saved JSON instead of new days.
            EngineLoop.Reset();
            save = Data<SaveEvent>("{\"_dataTag\":\"game\"}");
            days = ScriptableObject.CreateInstance<EndOfDayListenerList>();
            adder = DayRecorder(save, days, EndGame(), true);
            // Loading the JSON back and sending it to listeners must restore the two frames
            // without any day ending.
            save.SetLoadedData(json);
            save.SendData();
            EngineLoop.Step();

            Assert.Equal(2, adder.GetComponent<GrabRecorder>().GetFrames().Count());
        }

        [Fact]
        public void TheDayRecorderEncodesItsGifOnTheFirstDayStartAfterTheGameShouldEnd()
        {
            var days = ScriptableObject.CreateInstance<EndOfDayListenerList>();
            var end = EndGame();
            GrabRecorderAdder adder = DayRecorder(Data<SaveEvent>(), days, end);
            EngineLoop.Step();
            EndDay(days);
            // This day start must not encode, since ShouldEndGame is still false; only the later
            // start does.
            days.NotifyDayStarted();
            EndDay(days);
            end.RuntimeData.ShouldEndGame = true;
            days.NotifyDayStarted();

            GrabRecorderDataSystem gif = adder.GrabRecorderDataSystem;
            Assert.True(StepUntil(() => gif.Ready));
            Gif.GifInfo info = Gif.GifDecoder.ReadInfo(File.ReadAllBytes(gif.Path));
            // Width, height and frame count: two days recorded give two frames of 700 × 394.
            Assert.Equal((700, 394, 2), (info.Width, info.Height, info.FrameCount));
            Assert.Equal(2, gif.Frames.Count);
            Assert.Equal(1f, gif.Progress);
        }

        [Fact]
        public void TheRecorderAdderKeepsMomentsRecorderRecordingAndSavesItsClip()
        {
            var go = new GameObject("Camera");
            go.SetActive(false);
            go.AddComponent<Camera>();
            RecorderAdder adder = go.AddComponent<RecorderAdder>();
            (adder.AllowRecording, adder.autoAspect, adder.width, adder.height, adder.fps, adder.bufferSize) = (true, false, 8, 4, 10, 0.5f);
            go.SetActive(true);
            // 20 steps of 0.1 s is 2 s, more than the buffer.
            EngineLoop.Run(20, 0.1f);
            var recorder = go.GetComponent<Recorder>();
            Assert.Equal(RecorderState.Recording, recorder.State);

            adder.Save();
            // Nine more steps, and recording goes on until preprocessing begins; once it is done,
            // recording resumes.
            EngineLoop.Run(9, 0.1f);
            Assert.Equal(RecorderState.Recording, recorder.State);
            Assert.True(StepUntil(() => recorder.State == RecorderState.PreProcessing));
            Assert.True(StepUntil(() => recorder.State == RecorderState.Recording));
            // Exactly one GIF file in the persistent data folder.
            string file = Directory.GetFiles(Application.persistentDataPath, "*.gif").Single();
            Assert.Equal(5, Gif.GifDecoder.ReadInfo(File.ReadAllBytes(file)).FrameCount);
        }

        [Fact]
        public void ThePreviewShowsTheRecordingsProgressThenLoopsItsFrames()
        {
            var days = ScriptableObject.CreateInstance<EndOfDayListenerList>();
            var end = EndGame();
            GrabRecorderAdder adder = DayRecorder(Data<SaveEvent>(), days, end);
            GIFPreviewWindow window = Preview(adder.GrabRecorderDataSystem);
            EngineLoop.Step();
            EndDay(days);
            EndDay(days);
            end.RuntimeData.ShouldEndGame = true;
            days.NotifyDayStarted();
            Assert.True(StepUntil(() => adder.GrabRecorderDataSystem.Ready));
            // One more step so the window reads the final progress of 1.
            EngineLoop.Step();
            Assert.Equal(1f, window.Progress.value);

            var frames = adder.GrabRecorderDataSystem.Frames;
            // Showing hides the progress bar and sizes the image to the frame height, 394.
            window.Show();
            Assert.Equal(394f, window.RawImage.rectTransform.rect.height);
            Assert.False(window.Progress.gameObject.activeSelf);
            var shown = new List<Texture>();
            // Each 0.5 s step moves to the next of the two frames, so after frame 0 the view shows
            // 1, 0, 1; hiding goes back to frame 0.
            for (int i = 0; i < 3; i++) { EngineLoop.Step(0.5f); shown.Add(window.RawImage.texture); }
            Assert.Equal(new Texture[] { frames[1].Texture, frames[0].Texture, frames[1].Texture }, shown);
            window.Hide();
            Assert.Same(frames[0].Texture, window.RawImage.texture);
        }

        [Fact]
        public void FacebookShareOpensTheFeedDialogWithTheEscapedFields()
        {
            // Spaces become +, & becomes %26, and ':' and '/' in the link and redirect fields
            // become %3A and %2F; the picture name passes as is.
            Facebook.Share("https://lanterix.example/gif", "Day 12", "We survived", "Crew & ship", "pic.gif", "https://lanterix.example");

            Assert.Equal("http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=https%3A%2F%2Flanterix.example%2Fgif"
                + "&name=Day+12&caption=We+survived&description=Crew+%26+ship&picture=pic.gif&redirect_uri=https%3A%2F%2Flanterix.example",
                Application.OpenedURLs.Single());
        }

        [Fact]
        public void MCTimeMultipliesItsFactorsSoAPauseIsUndoneWithoutLosingTheSlowMotion()
        {
            // The scale is the product of the factors: 0.5 × 0 = 0 while paused, and 0.5 × 1 = 0.5
            // once the pause is lifted.
            MCTime.BulletTimeScale = 0.5f;
            MCTime.PauseTimeScale = 0f;
            Assert.Equal(0f, Time.timeScale);
            MCTime.PauseTimeScale = 1f;
            Assert.Equal(0.5f, MCTime.timeScale);
            MCTime.ResetTimeScale();
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void ATimeDilationTrackSlowsTimeDuringItsClipAndRestoresItAfter()
        {
            var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
            var track = timeline.CreateTrack<TimeDilationTrack>("Slow motion");
            // The first clip keeps its default scale; the second clip, added after it, is set to
            // 0.25.
            track.CreateClip<TimeDilationClip>();
            ((TimeDilationClip)track.CreateClip<TimeDilationClip>().asset).template.timeScale = 0.25f;
            var director = Add<PlayableDirector>("Director");
            director.playableAsset = timeline;
            director.extrapolationMode = DirectorWrapMode.None;
            director.Play();
            Assert.Equal(1f, Time.timeScale);

            // A 1.2 s step lands in the second clip, so the scale reads 0.25.
            EngineLoop.Step(1.2f);
            Assert.Equal(0.25f, Time.timeScale);
            // Ten more seconds run past the end; with no extrapolation the scale is back to 1 and
            // the director is paused.
            EngineLoop.Run(10, 1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(PlayState.Paused, director.state);
        }

        [Fact]
        public void TheConsoleGameManagerKeepsItsFirstInstanceAcrossScenes()
        {
            // The private static flag is cleared before and after, so other tests neither affect
            // this one nor are affected by it.
            Set(typeof(ConsoleGameManager), "alreadyInitialized", false);
            var manager = Add<ConsoleGameManager>("ConsoleGameManager");
            EngineLoop.SceneBuilders["Survival"] = () => Add<ConsoleGameManager>("ConsoleGameManager");
            // The Survival scene creates a second manager; two steps let the load finish and the
            // duplicate be removed.
            SceneManager.LoadScene("Survival");
            EngineLoop.Step();
            EngineLoop.Step();

            Assert.Same(manager, Object.FindObjectsOfType<ConsoleGameManager>().Single());
            Assert.Same(manager, ConsoleGameManager.I);
            Set(typeof(ConsoleGameManager), "alreadyInitialized", false);
        }

        [Fact]
        public void ThePlayerMouseMovesTheHandCursorOnceSubscribed()
        {
            var go = new GameObject("HandCursor");
            // Inactive while the private image and rect fields are set.
            go.SetActive(false);
            var cursor = go.AddComponent<HandCursor>();
            Set(cursor, "_image", go.AddComponent<Image>(), "_rectTransform", go.AddComponent<RectTransform>());
            go.SetActive(true);
            var mouse = Add<PlayerMouse>("PlayerMouse");
            Set(mouse.gameObject.AddComponent<SubscribePlayerMouseToCursor>(), "PlayerMouse", mouse);
            Add<EventSystem>("EventSystem");
            EngineLoop.Step();

            // The cursor moves as soon as the position is set, with no step in between.
            mouse.screenPosition = new Vector2(300f, 200f);
            Assert.Equal(new Vector3(300f, 200f, 0f), cursor.transform.position);
        }

        [Fact]
        public void SetFontMaterialGivesALocalizedFontItsMaterial()
        {
            var fonts = new[] { ScriptableObject.CreateInstance<TMP_FontAsset>(), ScriptableObject.CreateInstance<TMP_FontAsset>() };
            var materials = new[] { new Material(), new Material() };
            // Fonts and materials pair by index; index 0 pairs a null font with a material that
            // must not be picked.
            var data = Set(ScriptableObject.CreateInstance<FontMaterialsForLocalization>(), "_originalFont", new List<TMP_FontAsset> { null, fonts[0], fonts[1] },
                "_fontMaterial", new List<Material> { new Material(), materials[0], materials[1] });
            var go = new GameObject("Title");
            go.SetActive(false);
            var text = go.AddComponent<TextMeshProUGUI>();
            text.font = fonts[0];
            Set(go.AddComponent<SetFontMaterial>(), "_fontData", data);
            go.SetActive(true);
            Assert.Same(materials[0], text.fontMaterial);

            // A font change is picked up on the next step.
            text.font = fonts[1];
            EngineLoop.Step();
            Assert.Same(materials[1], text.fontMaterial);
        }

        [Fact]
        public void LocalizeMultiTextsWritesOneLinePerTermInTheCurrentLanguage()
        {
            var go = new GameObject("Legend");
            go.SetActive(false);
            var text = go.AddComponent<TextMeshProUGUI>();
            // Terms are LocalizedString values built from the term names.
            go.AddComponent<LocalizeMultiTexts>().content = new LocalizedString[] { "UI/Ready", "UI/EndOfDay" };
            go.SetActive(true);
            string nl = System.Environment.NewLine;
            // Each term becomes one line with a trailing newline, so two terms end with the
            // separator.
            Assert.Equal("Ready" + nl + "End of day" + nl, text.text);

            LocalizationManager.CurrentLanguage = "Polish";
            // Text is written again on enable, so the object is toggled after the language change.
            go.SetActive(false);
            go.SetActive(true);
            Assert.Equal("Gotowe" + nl + "Koniec dnia" + nl, text.text);
        }

        [Fact]
        public void GoalsUpdateLocalizationGivesTheGoalMessagesWithTheGoalName()
        {
            var terms = Data<GoalsUpdateLocalization>("{\"_goalAchievedTerm\":{\"mTerm\":\"Goals/Achieved\"},\"_goalFailedTerm\":{\"mTerm\":\"Goals/Failed\"},"
                + "\"_goalUpdateTerm\":{\"mTerm\":\"Goals/Updated\"}}");
            string Message(LocalizedString term) =>
                new EventContentData(EventContentData.EEventContentType.TOP_TEXT, term, "{[GOAL_NAME]}", "Goals/Survive").GetTranslatedText();

            Assert.Equal("Goal achieved: Survive", Message(terms.GoalAchievedTerm));
            LocalizationManager.CurrentLanguage = "pl";
            Assert.Equal("Cel nieosiągnięty: Przetrwaj", Message(terms.GoalFailedTerm));
            Assert.Equal("Cele zaktualizowane", (string)terms.GoalUpdateTerm);
        }

        [Fact]
        public void AlphaFadeControllerFadesTheGroupInAndOut()
        {
            // LerpSpeed 20: one step leaves alpha part way, and 30 steps reach 1 and then 0.
            var fade = Set(Add<AlphaFadeController>("DayText"), "LerpSpeed", 20f);
            var group = fade.GetComponent<CanvasGroup>();
            EngineLoop.Step();
            fade.StartCoroutine(fade.FadeIn());
            EngineLoop.Step();
            Assert.InRange(group.alpha, 0.1f, 0.9f);
            EngineLoop.Run(30);
            Assert.Equal(1f, group.alpha);

            fade.StartCoroutine(fade.FadeOut());
            EngineLoop.Run(30);
            Assert.Equal(0f, group.alpha);
        }

        [Fact]
        public void SetAlphaHitMinimumThresholdLetsOnlyOpaquePixelsTakeHits()
        {
            var image = Add<Image>("Button");
            Set(image.gameObject.AddComponent<SetAlphaHitMinimumThreshold>(), "_image", image);
            EngineLoop.Step();
            // A threshold of 1 lets only fully opaque pixels take pointer hits.
            Assert.Equal(1f, image.alphaHitTestMinimumThreshold);
        }

        [Fact]
        public void SkewedImageBuildsAParallelogram()
        {
            var go = new GameObject("Tab");
            var rect = go.AddComponent<RectTransform>();
            (rect.sizeDelta, rect.pivot) = (new Vector2(100f, 50f), Vector2.zero);
            var image = Set(go.AddComponent<SkewedImage>(), "skewX", 10f);
            var mesh = new VertexHelper();
            // OnPopulateMesh is protected, so it is called through reflection.
            typeof(SkewedImage).GetMethod("OnPopulateMesh", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(image, new object[] { mesh });

            // skewX 10 shifts the bottom edge left and the top edge right by 10: (0,0) goes to
            // (-10,0) and (100,50) to (110,50).
            Assert.Equal(new[] { new Vector3(-10f, 0f), new Vector3(10f, 50f), new Vector3(110f, 50f), new Vector3(90f, 0f) }, (List<Vector3>)Get(mesh, "_positions"));
            // Two triangles, 0-1-2 and 2-3-0, cover the quad.
            Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, (List<int>)Get(mesh, "_indices"));
        }

        [Fact]
        public void FixMenuAspectRatioFitsTheFieldOfViewToTheScreen()
        {
            var camera = Add<Camera>("Main Camera");
            camera.gameObject.tag = "MainCamera";
            Add<FixMenuAspectRatio>("Menu");
            EngineLoop.Step();
            // The field of view is 46.933 × height / width: 1080 / 1920 × 46.933 ≈ 26.400, and
            // later 1024 / 1280 × 46.933 ≈ 37.546.
            Assert.Equal(1080f / 1920f * 46.933f, camera.fieldOfView, 3);
            try
            {
                Screen.SetResolution(1280, 1024, true);
                EngineLoop.Step();
                Assert.Equal(1024f / 1280f * 46.933f, camera.fieldOfView, 3);
            }
            finally { Screen.SetResolution(1920, 1080, true); }
        }

        [Fact]
        public void AnalogCounterShowsTheThreeLowestDigits()
        {
            var counter = Add<AnalogCounterController>("Counter");
            var digits = Enumerable.Range(0, 3).Select(i => Add<TextMeshProUGUI>("Digit" + i)).ToArray();
            Set(counter, "_firstDigit", digits[0], "_secondDigit", digits[1], "_thirdDigit", digits[2]);
            // The first digit shows the units: 427 gives 7, 2, 4.
            counter.SetCounterValue(427);
            Assert.Equal(new[] { "7", "2", "4" }, digits.Select(d => d.text));

            // 1058 keeps only its three lowest digits, 8, 5, 0, and logs exactly one error.
            counter.SetCounterValue(1058);
            Assert.Equal(new[] { "8", "5", "0" }, digits.Select(d => d.text));
            Assert.Single(Errors);
        }

        [Fact]
        public void GlowControllerGlowsOnHoverUnlessHeldOn()
        {
            var go = new GameObject("Knob");
            go.SetActive(false);
            var image = go.AddComponent<Image>();
            var glow = Set(go.AddComponent<GlowController>(), "_image", image);
            go.SetActive(true);
            // The glow starts hidden.
            Assert.False(image.enabled);
            var pointer = new PointerEventData(null);

            ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerEnterHandler);
            Assert.True(image.enabled);
            ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerExitHandler);
            Assert.False(image.enabled);
            // Once held on, the glow stays visible even after the pointer leaves.
            glow.SetEnabled(true);
            ExecuteEvents.Execute(go, pointer, ExecuteEvents.pointerExitHandler);
            Assert.True(image.enabled);
        }
    }
}
