/*
 * Picks which poster is shown at Start: the current mission's poster when a mission is ongoing and
 * has one, otherwise a random entry from the list. Only one of the two poster controllers stays
 * active, and the background is mirrored at random.
 */
using RG.Lanterix.Survival;
using UnityEngine;

namespace RG.Lanterix.Loading
{
    public class DisplayPoster : MonoBehaviour
    {
        [SerializeField]
        private PosterList _posters;

        [SerializeField]
        private PosterController _poster;

        [SerializeField]
        private PosterController _missionPoster;

        [SerializeField]
        private RectTransform _transform;

        [SerializeField]
        private MissionManagerData _missionManagerData;

        void Start()
        {
            if (MissionManager.Instance.IsMissionOngoing() && _missionManagerData.CurrentMission.Poster != null)
            {
                SetMissionPoster();
            }
            else
            {
                SetRandomPoster();
            }

            FlipBackgroundRandomly();
        }

        private void FlipBackgroundRandomly()
        {
            // Random.Range(0, 2) returns 0 or 1, so the x scale is -1 or 1 and the background is
            // flipped horizontally about half the time.
            _transform.localScale = new Vector3(Random.Range(0, 2) > 0 ? 1 : -1, 1, 1);
        }

        private void SetRandomPoster()
        {
            // The integer Range excludes its maximum, so a list of 5 yields indices 0 to 4.
            int random = Random.Range(0, _posters.Posters.Length);
            _missionPoster.gameObject.SetActive(false);
            _poster.gameObject.SetActive(true);
            _poster.SetPoster(_posters.Posters[random]);
        }

        private void SetMissionPoster()
        {
            _missionPoster.gameObject.SetActive(true);
            _poster.gameObject.SetActive(false);
            _missionPoster.SetPoster(_missionManagerData.CurrentMission.Poster);
        }
    }
}
