using System;

namespace AIWar
{
  /// <summary>
  /// Handles animation logic for things like the enemy counter, where you always need states 1-X cycled, but do so
  /// without tracking all that yourself.
  /// </summary>
  public class OtherAnimator
  {
    public GameImage[] Images = null;
    public string BaseImageName = "";
    public int LastAnimation = 0;
    public int MaxAnimationIndex = 0;

    public int MaxAnimationSkipCount = 6; //Animation will cycle every Nth frame, assuming each animation indexes have 1/N the playtime as the global framerate
    public int AnimationSkipCount = 0;

    /// <summary>
    /// Used by the animations that need to bounce back and forth
    /// </summary>
    public bool IsAnimationUp = true;
    /// <summary>
    /// Used by the animations that need to not bounce back and forth
    /// </summary>
    public bool IsAnimationLooping = false;

    public GameImage Image = null;

    /// <summary>
    /// Frames are loaded as BaseImageName followed by 1..MaxAnimationIndex; a MaxAnimationIndex
    /// below 1 loads the single image named BaseImageName itself. An empty BaseImageName loads
    /// nothing and leaves Images and Image null. Any missing frame throws.
    /// </summary>
    public OtherAnimator(string BaseImageName, int MaxAnimationIndex, int MaxAnimationSkipCount,bool IsAnimationLooping)
    {
      this.BaseImageName = BaseImageName;
      this.MaxAnimationIndex = MaxAnimationIndex;
      this.MaxAnimationSkipCount = MaxAnimationSkipCount;
      this.IsAnimationLooping = IsAnimationLooping;
      if (BaseImageName != "")
      {
        if (MaxAnimationIndex >= 1)
        {
          Images = new GameImage[MaxAnimationIndex];
          for (int i = 0; i < Images.Length; i++)
          {
            GameImage ga = Game.Instance.GetGameImage(BaseImageName + (i + 1));
            if (ga == null)
            {
              throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + this.BaseImageName + (i + 1));
            }
            Images[i] = ga;
          }
        }
        else
        {
          Images = new GameImage[1];
          GameImage ga = Game.Instance.GetGameImage(BaseImageName);
          if (ga == null)
          {
            throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + BaseImageName);
          }
          Images[0] = ga;
        }
        Image = Images[0];
      }
      GameImage[] AllParticleImages = Images;
      if (Images != null)
      {
        // Every frame gets the same shared array as its RelatedImages, so each frame can reach its
        // siblings.
        foreach (GameImage ga in Images)
          ga.RelatedImages = AllParticleImages;
      }
    }

    /// <summary>
    /// Call once per frame. The frame advances only on every (MaxAnimationSkipCount + 1)th call,
    /// because the counter runs 0..MaxAnimationSkipCount before resetting. With 6, that is every
    /// 7th call.
    /// </summary>
    public void SetAnimation()
    {
      // The empty-name test comes first so a null Images is never dereferenced. A single frame has
      // nothing to cycle.
      if (BaseImageName == "" || Images.Length == 1)
      {
        return; //drop out early
      }
      if (AnimationSkipCount < MaxAnimationSkipCount)
      {
        AnimationSkipCount++;
        return;
      }
      AnimationSkipCount = 0;
      if (IsAnimationUp)
      {
        LastAnimation++;
        if (LastAnimation >= Images.Length)
        {
          // Looping wraps to the first frame. Otherwise the animation bounces: with 4 frames the
          // order is 0,1,2,3,2,1,0,1...
          if(IsAnimationLooping)
          {
            LastAnimation = 0;
          }
          else
          {
          IsAnimationUp = false;
          // Stepping back 2 from one past the end lands on the second-to-last frame, so the last
          // frame is not shown twice in a row.
          LastAnimation -= 2;
        }
      }
      }
      else
      {
        LastAnimation--;
        if (LastAnimation < 0)
        {
          IsAnimationUp = true;
          // From -1 this lands on frame 1, so frame 0 is not repeated at the turn.
          LastAnimation += 2;
        }
      }

      Image = Images[LastAnimation];
    }
  }
}
