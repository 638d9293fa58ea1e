using UnityEngine;
using RG.Core.Base;

namespace RG.Lanterix.Survival
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Lengths Ranges")]
    public class LengthsRanges : RGScriptableObject
    {
        [SerializeField] private LengthsRange[] _ranges;

        /// <summary>
        /// Returns the 1-based index of the last range that overlaps [min, max], so later ranges
        /// win on overlap. Example: with ranges 0–2, 3–5 and 6–9, the inputs 4 and 7 match both 3–5
        /// and 6–9, giving 3 icons.
        /// </summary>
        public int GetAmountOfLengthsIconsForRange(int min, int max)
        {
            int result = 0;
            for (int i = 0; i < _ranges.Length; i++)
            {
                if (_ranges[i].Matches(min, max))
                {
                    result = i + 1;
                }
            }

            // No overlap at all: values past the top range get the maximum icon count, and values
            // below the bottom range get 1.
            if (result == 0)
            {
                //Did not found - check range limits. Highly likely that we are going out of bounds.
                if (min > _ranges[_ranges.Length - 1].Max)
                {
                    result = _ranges.Length;
                }
                else if (max < _ranges[0].Min)
                {
                    result = 1;
                }
                else
                {
                    //True error
                    Debug.LogErrorFormat("Haven't found correct length for min: {0} max: {1} in \"{2}\" Lengths Icon Ranges file. Falling back to 1.", min, max, name);
                    result = 1;
                }
            }

            return result;
        }
    }

    [System.Serializable]
    public class LengthsRange
    {
        [SerializeField, Range(0, 999)]
        private int _min;
        [SerializeField, Range(0, 999)]
        private int _max;

        public int Min => _min;
        public int Max => _max;

        /// <summary>
        /// Check if the received min and max value matches this range.
        /// </summary>
        /// <param name="min">Min held by expedition destination.</param>
        /// <param name="max">Max held by expedition destination.</param>
        public bool Matches(int min, int max)
        {
            // Errors are only logged. The overlap test still runs on reversed bounds.
            if (_min > _max)
            {
                Debug.LogErrorFormat("Lengths Range: Min: {0} is bigger that Max: {1}", _min, _max);
            }

            if (min > max)
            {
                Debug.LogErrorFormat("Tested Range: Min: {0} is bigger that Max: {1}", min, max);
            }

            // Inclusive overlap test: the ranges share at least one value. Example: range 3–5
            // matches 5–8 but not 6–8.
            return min <= _max && max >= _min;
        }
    }
}
