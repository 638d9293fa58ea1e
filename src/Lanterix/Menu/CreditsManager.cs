/*
 * Shows credit screens one at a time and advances every timer seconds until the last screen.
 * Meanwhile it spins the skip button one full turn per screen as a countdown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.Menu
{
    public class CreditsManager : MonoBehaviour {
        public List<GameObject> creditsScreens = new List<GameObject>();
        public float timer = 4;
        float _time;
        public int currentScreen;
        public RectTransform SkipButton;

        private void OnEnable() {
            currentScreen = 0;
            _time = 0;
            ShowScreen(currentScreen);
        }

        void Update() {
            // Once the last screen shows, both the timer and the button rotation stop.
            if (currentScreen + 1 == creditsScreens.Count) {
                return;
            }
            _time += Time.deltaTime;
            if (_time >= timer) {
                _time = 0;
                currentScreen++;
                ShowScreen(currentScreen);
            }
            // Example: with timer 4 and 1 second elapsed, the angle is 90, applied as -90 degrees
            // around z.
            float currentAngle = (_time * 360f) / timer;
            SkipButton.rotation = Quaternion.Euler(0f, 0f, (currentAngle * -1));
        }

        public void Skip() {
            // This makes the next Update's check pass, so the screen advances on the following
            // frame.
            _time = timer;
        }

        public void ShowPrevious() {
            _time = 0;
            if (currentScreen > 0) {
                currentScreen--;
            }
            ShowScreen(currentScreen);
        }

        public void ShowScreen(int id) {
            for (int i = 0; i < creditsScreens.Count; i++) {
                if (i == id) {
                    creditsScreens[i].SetActive(true);
                } else {
                    creditsScreens[i].SetActive(false);
                }
            }
        }
    }
}
