/*
 * Holds the images for one foreground object type and steps through its animation frames.
 * InitializeImages loads the frames, an optional color mask and far-zoom icons through
 * Game.Instance. SetAnimation is then called repeatedly to move Image on to the next frame.
 * ForegroundObjectAnimatorDisplay pairs an animator with display extras and a count.
 */
using System;
using UnityEngine;

namespace AIWar
{
	public class ForegroundObjectAnimator
	{
		public bool IsTypeBasedAnimator = true;
		public ForegroundObjectAnimator(ForegroundObjectType Type)
		{
			this.Type = Type;
		}
		public ForegroundObjectType Type;
		public string BaseImageName = "";
		public GameImage[] Images;
		public GameImage Image;
		public int MaxAnimationSkipCount = 6;
		public bool IsAnimationUp = true;
		public int LastAnimation;
		public int MaxAnimationIndex;
		public GameImage ColorMaskImage;
		public string FarZoomImageName = "";
		public GameImage FarZoomImage;
		public GameImage FarZoomBorderImage;
		public bool FarZoomImageRotates;
		public FInt FarZoomImageRotationOffset = Mat.Zero;
		/// <summary>
		/// FarZoomImageRotationOffset is in radians, as InitializeAnimator is given it; these two
		/// read it as radians and as degrees (a quarter turn gives 90).
		/// </summary>
		public FInt FarZoomImageRotationOffsetRadians
		{
			get { return FarZoomImageRotationOffset; }
		}
		public FInt FarZoomImageRotationOffsetDegrees
		{
			get { return FarZoomImageRotationOffset * 180 / Mat.PI; }
		}
		public GameImage FarZoomImageSmall;
		public GameImage FarZoomBorderImageSmall;
		public int SkipIfSmallerThan;
		public int AnimationSkipCount;
		public bool IsAnimationLooping;
		public void InitializeImages(bool LoadColorMask)
		{
			// Nothing is loaded when the game runs without a UI.
			if (Game.IsUILess)
			{
				return;
			}
			if (BaseImageName != "")
			{
				// Frames are named BaseImageName followed by 1 to MaxAnimationIndex, e.g. Ship1 to
				// Ship3 for 3; below 1 the bare name is the only frame. Any missing frame or mask
				// throws.
				if (this.MaxAnimationIndex >= 1)
				{
					Images = new GameImage[this.MaxAnimationIndex];
					for (int i = 0; i < Images.Length; ++i)
					{
						GameImage img = Game.Instance.GetGameImage(this.BaseImageName + (i + 1));
						if (img == null)
						{
							throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + this.BaseImageName + (i + 1));
						}
						Images[i] = img;
					}
				}
				else
				{
					Images = new GameImage[1];
					GameImage img = Game.Instance.GetGameImage(this.BaseImageName);
					if (img == null)
					{
						throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + this.BaseImageName);
					}
					Images[0] = img;
				}
				Image = Images[0];
				if (LoadColorMask)
				{
					GameImage ColorMask = Game.Instance.GetGameImage(this.BaseImageName + "ColorMask");
					if (ColorMask == null)
					{
						throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + this.BaseImageName + "ColorMask");
					}
					ColorMaskImage = ColorMask;
				}
			}
			// Every frame shares one RelatedImages array: the frames, plus the color mask as the
			// last entry when there is one.
			GameImage[] RelatedImages = null;
			if (ColorMaskImage != null)
			{
				RelatedImages = new GameImage[Images.Length + 1];
				for (int i = 0; i < Images.Length; ++i)
				{
					RelatedImages[i] = Images[i];
				}
				RelatedImages[Images.Length] = ColorMaskImage;
			}
            else
            {
                RelatedImages = Images;
            }
			foreach (GameImage img in Images)
			{
				img.RelatedImages = RelatedImages;
			}
			if (FarZoomImageName != "")
			{
				// The icon is tried under /Icon first and then under the bare name; the border has
				// no fallback.
				this.FarZoomImage = Game.Instance.GetGameImage(FarZoomImageName + "/Icon");
				this.FarZoomBorderImage = Game.Instance.GetGameImage(FarZoomImageName + "/Border");
				if (this.FarZoomImage == null)
				{
					this.FarZoomImage = Game.Instance.GetGameImage(FarZoomImageName);
				}
				//recommended small sizes which will show in icon modes
				if (this.FarZoomImage != null && this.FarZoomImage.ImageSize > 32)
				{
					// Icons whose ImageSize exceeds 32 get the /Icon32 and /Border32 variants for
					// small display; smaller ones reuse the full images.
					this.FarZoomImageSmall = Game.Instance.GetGameImage(FarZoomImageName + "/Icon32");
					this.FarZoomBorderImageSmall = Game.Instance.GetGameImage(FarZoomImageName + "/Border32");
				}
				else
				{
					this.FarZoomImageSmall = this.FarZoomImage;
					this.FarZoomBorderImageSmall = this.FarZoomBorderImage;
				}
			}
		}
		public void SetAnimation()
		{
			// With no base image or a single frame there is nothing to animate.
			if (BaseImageName == "" || Images.Length == 1)
			{
				return;
			}
			// The frame moves only once per MaxAnimationSkipCount + 1 calls: with the default 6,
			// calls one to six just count and the seventh advances.
			if (AnimationSkipCount < MaxAnimationSkipCount)
			{
				++AnimationSkipCount;
				return;
			}
			AnimationSkipCount = 0;
			// Looping wraps back to frame 0; otherwise the index bounces, so 4 frames play 0 1 2 3
			// 2 1 0 1 and so on.
			if (IsAnimationUp)
			{
				++LastAnimation;
				if (LastAnimation >= Images.Length )
				{
					if (IsAnimationLooping)
					{
						LastAnimation = 0;
					}
					else
					{
						IsAnimationUp = false;
						LastAnimation -= 2;
					}
				}
			}
			else
			{
				--LastAnimation;
				if (LastAnimation < 0)
				{
					IsAnimationUp = true;
					LastAnimation += 2;
				}
			}
			Image = Images[LastAnimation];
		}
	}
	public class ForegroundObjectAnimatorDisplay
	{
		public ForegroundObjectAnimator Animator;
		public GameImage NicheImage;
		public int NicheImageYOffset;
		public Color DrawColor;
		public int Count;
		public string ShortName = "";
		public ForegroundObjectAnimatorDisplay(ForegroundObjectAnimator Animator, GameImage NicheImage, int NicheImageYOffset, Color DrawColor, string ShortName)
		{
			this.Animator = Animator;
			this.NicheImage = NicheImage;
			this.NicheImageYOffset = NicheImageYOffset;
			this.DrawColor = DrawColor;
			// Starts at 1, for the animator this display is built from.
			this.Count = 1;
			this.ShortName = ShortName;
		}
	}
}
