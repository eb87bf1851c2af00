using AIWar;
using Xunit;

public class OtherAnimatorTests
{
    private static int[] Frames( bool IsLooping, int Calls )
    {
        for ( int i = 1; i <= 4; i++ )
            Game.Instance.GameImages["TestFrame" + i] = new GameImage( "TestFrame" + i, true );
        OtherAnimator animator = new OtherAnimator( "TestFrame", 4, 1, IsLooping );
        int[] frames = new int[Calls];
        for ( int i = 0; i < Calls; i++ )
        {
            // With a skip count of 1 the frame moves on every second call.
            animator.SetAnimation();
            animator.SetAnimation();
            frames[i] = animator.LastAnimation;
            Assert.Same( animator.Images[frames[i]], animator.Image );
        }
        return frames;
    }

    // Four frames bounce without showing an end frame twice, or wrap when looping.
    [Fact]
    public void FramesBounceOrWrap()
    {
        Assert.Equal( new[] { 1, 2, 3, 2, 1, 0, 1 }, Frames( false, 7 ) );
        Assert.Equal( new[] { 1, 2, 3, 0, 1 }, Frames( true, 5 ) );
    }
}
