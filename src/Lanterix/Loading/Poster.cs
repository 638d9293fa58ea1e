/*
 * Asset describing one poster: a sprite plus localized top and bottom texts, exposed read-only and
 * applied by PosterController.SetPoster.
 */
using RG.Lanterix.Survival;
using UnityEngine;
using I2.Loc;

namespace RG.Lanterix.Loading
{
    [CreateAssetMenu(menuName = "60 Lanterix!/Missions/New Poster")]
	public class Poster : ScriptableObject
	{
		[SerializeField]
		private Sprite _posterImage;

		[SerializeField]
		private LocalizedString _topText;

		[SerializeField]
		private LocalizedString _bottomText;

		public Sprite PosterImage
		{
			get
			{
				return _posterImage;
			}
		}

		public LocalizedString TopText
		{
			get
			{
				return _topText;
			}
		}

		public LocalizedString BottomText
		{
			get
			{
				return _bottomText;
			}
		}
	}
}
