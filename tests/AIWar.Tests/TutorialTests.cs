using System;
using Xunit;

public class TutorialTests
{
    // A tutorial whose steps are all done offers the next one in the list, and the popup's confirm
    // starts it; the last one, IntTutorial, offers none.
    [Fact]
    public void AFinishedTutorialOffersTheNextAndTheLastOffersNone()
    {
        NewGameTests.RunInFreshProgram( FinishTheLastTwoTutorials );
    }

    private static void FinishTheLastTwoTutorials()
    {
        try
        {
            NewGameTests.StartProgram();
            ConfirmPopup.Instance.HandleCancelClick();
            Tutorial third = Tutorial.Tutorials[2];
            third.Start();
            third.Steps.Clear();
            Assert.False( third.Process() );
            Assert.True( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame );

            ConfirmPopup.Instance.HandleConfirmClick();
            Tutorial last = Tutorial.Tutorials[3];
            Assert.Same( last, Game.Instance.CurrentTutorial );
            Assert.Equal( 11, Game.Instance.planets.Count );
            last.Steps.Clear();
            Assert.False( last.Process() );
            Assert.False( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame );
            Game.Instance.ShutdownGame( false, false );
        }
        catch ( Exception e )
        {
            AppDomain.CurrentDomain.SetData( "failure", e.ToString() );
        }
    }
}
