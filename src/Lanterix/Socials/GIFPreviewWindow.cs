/*
 * Shows a recorded GIF as a looping preview in a window, with a progress slider while the
 * recording is still being prepared and share and save buttons around it. Awake hooks the window
 * to the recorder's progress and ready callbacks, and when frames arrive SetFrames sizes the
 * preview and hides the slider. Show and Hide toggle the canvas, and with it whether Update
 * animates frames or mirrors progress. Button states are kept in fields and reach the buttons only
 * while the canvas is on, with RefreshInteractable applying them again.
 */
using Moments.Encoder;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;



namespace RG.Lanterix.Socials
{
    public class GIFPreviewWindow : MonoBehaviour, IRefreshInteractable
    {
        public GameObject TwitterTextMenu;
        public GameObject TwitterPinMenu;
        public Canvas Canvas;
        public TMP_InputField TwitterPin;
        public TMP_InputField TweetText;
        public Slider Progress;
        public RawImage RawImage;
        public Slider FacebookSlider;
        public Slider TwitterSlider;
        public Slider SaveSlider;
        public Button FacebookButton;
        public Button TwitterButton;
        public Button SaveButton;
        public Button ExitButton;
        public Button TwitterPinMenuOk;
        public Button TwitterPinMenuExit;
        public Button TwitterTextMenuOk;
        public Button TwitterTextMenuExit;
        public GamepadPanelCloseable GamepadPanelCloseable;
        public GrabRecorderDataSystem GrabRecorderDataSystem;

        /// <summary>
        /// Choose which preview axes SetFrames sizes to the first frame's pixel dimensions; by
        /// default only the height follows.
        /// </summary>
        [SerializeField]
        private bool _setPreviewWidth = false;
        [SerializeField]
        private bool _setPreviewHeight = true;

        /// <summary>
        /// The wanted interactable state of the three share buttons, kept even while the canvas is
        /// off.
        /// </summary>
        private bool _facebookButtonInteractable;
        private bool _twitterButtonInteractable;
        private bool _saveButtonInteractable;

        private List<GifFrame> _frames;
        private bool _showGif;

        /// <summary>
        /// The frame in view and the seconds left before the next one; each frame stays for
        /// _frameTime seconds.
        /// </summary>
        private int _frameIndex = 0;
        private float _frameCounter = 0.5f;
        private float _frameTime = 0.5f;

        /// <summary>
        /// Latest reported progress; Update copies it into the slider while no GIF is shown.
        /// </summary>
        private float _progress = 0;

        public bool FacebookButtonInteractable
        {
            get
            {
                return _facebookButtonInteractable;
            }
            // The value is always stored but reaches the button only while the canvas is on;
            // otherwise RefreshInteractable applies it later.
            set
            {
                if (Canvas.enabled)
                {
                    FacebookButton.interactable = value;
                }
                _facebookButtonInteractable = value;
            }
        }

        public bool TwitterButtonInteractable
        {
            get
            {
                return _twitterButtonInteractable;
            }
            set
            {
                if (Canvas.enabled)
                {
                    TwitterButton.interactable = value;
                }
                _twitterButtonInteractable = value;
            }
        }

        public bool SaveButtonInteractable
        {
            get
            {
                return _saveButtonInteractable;
            }
            set
            {
                if (Canvas.enabled)
                {
                    SaveButton.interactable = value;
                }
                _saveButtonInteractable = value;
            }
        }

        /// <summary>
        /// The window follows the recording's progress and takes its frames once it is encoded,
        /// also when that happened before the window woke.
        /// </summary>
        void Awake()
        {
            GrabRecorderDataSystem.OnProgressChanged.Add(SetProgress);
            GrabRecorderDataSystem.OnReady.Add(SetRecordedFrames);
            if (GrabRecorderDataSystem.Ready) SetRecordedFrames();
        }

        /// <summary>
        /// Removes the same callbacks Awake added, so the recorder keeps no references to a
        /// destroyed window.
        /// </summary>
        void OnDestroy()
        {
            GrabRecorderDataSystem.OnProgressChanged.Remove(SetProgress);
            GrabRecorderDataSystem.OnReady.Remove(SetRecordedFrames);
        }

        void SetRecordedFrames()
        {
            SetFrames(GrabRecorderDataSystem.Frames);
        }

        public void SetFrames(List<GifFrame> frames)
        {
            // Frames are taken only if the list is non-empty and its first texture exists;
            // otherwise the earlier frames stay in place.
            if (frames != null && frames.Count > 0 && frames[0].Texture != null)
            {
                _frames = frames;
                int width = _frames[0].Texture.width;
                int height = _frames[0].Texture.height;
                // Sizes come from the first frame only, so a 320x240 recording gives a preview 240
                // units tall by default.
                if (_setPreviewHeight)
                {
                    RawImage.rectTransform.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, height);
                }
                if (_setPreviewWidth)
                {
                    RawImage.rectTransform.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, width);
                }

                SetFrame(0);
            }
            // The progress slider is hidden even when the frames were rejected.
            Progress.gameObject.SetActive(false);
        }
        public void Show()
        {
            Canvas.enabled = true;
            _showGif = true;
            if (GamepadPanelCloseable != null)
            {
                GamepadPanelCloseable.Show();
            }
        }
        public void Hide()
        {
            Canvas.enabled = false;
            _showGif = false;
            // Hiding rewinds to the first frame, so the next Show starts the loop from the
            // beginning.
            _frameIndex = 0;
            SetFrame(0);
            if (GamepadPanelCloseable != null)
            {
                GamepadPanelCloseable.Hide();
            }
        }
        public void SetProgress(float p)
        {
            _progress = p;
        }
        void SetFrame(int index)
        {
            Texture2D tex = _frames[index].Texture;
            if (tex != null)
            {
                // A white tint shows the texture in its own colours, and a missing texture leaves
                // a black box.
                RawImage.color = Color.white;
            }
            else
            {
                RawImage.color = Color.black;
            }
            RawImage.texture = tex;
        }
        // Update is called once per frame
        void Update()
        {
            if (_showGif)
            {
                _frameCounter -= Time.deltaTime;
                if (_frameCounter > 0)
                {
                    return;
                }
                // The counter restarts at the full frame time, so any time past zero is dropped
                // rather than carried into the next frame.
                _frameCounter = _frameTime;
                _frameIndex++;
                // With _frameTime at 0.5 and four frames, the preview shows 0, 1, 2, 3 and then
                // wraps to 0, a full loop every two seconds.
                if (_frameIndex >= _frames.Count)
                {
                    _frameIndex = 0;
                }
                SetFrame(_frameIndex);
            }
            else
            {
                Progress.value = _progress;
            }
        }

        public void ShowTwitterTextMenu()
        {
            TwitterTextMenu.gameObject.SetActive(true);
        }

        public void ShowTwitterPinMenu()
        {
            TwitterPinMenu.gameObject.SetActive(true);
        }

        public void HideTwitterTextMenu()
        {
            TwitterTextMenu.gameObject.SetActive(false);
        }

        public void HideTwitterPinMenu()
        {
            TwitterPinMenu.gameObject.SetActive(false);
        }

        /// <summary>
        /// Pushes the stored states onto the share and save buttons, and makes the exit and Twitter
        /// menu buttons clickable again.
        /// </summary>
        public void RefreshInteractable()
        {
            FacebookButton.interactable = FacebookButtonInteractable;
            TwitterButton.interactable = TwitterButtonInteractable;
            SaveButton.interactable = SaveButtonInteractable;
            ExitButton.interactable = true;
            TwitterPinMenuOk.interactable = true;
            TwitterPinMenuExit.interactable = true;
            TwitterTextMenuOk.interactable = true;
            TwitterTextMenuExit.interactable = true;
        }
    }
}
