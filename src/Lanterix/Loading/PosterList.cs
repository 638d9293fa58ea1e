/*
 * Asset holding the pool of posters from which DisplayPoster draws one at random.
 */
using UnityEngine;

namespace RG.Lanterix.Loading
{
    [CreateAssetMenu(menuName ="60 Lanterix!/Missions/New Poster List")]
    public class PosterList : ScriptableObject
    {
        [SerializeField]
        private Poster[] _posters;

        public Poster[] Posters
        {
            get
            {
                return _posters;
            }
        }
    }
}
