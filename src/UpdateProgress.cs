using UnityEngine;

/// <summary>
/// Shown by Game.UpdateStreaming while updates download: how many are left, and a button to
/// stop. Stopping drops the remaining downloads, so the window closes once the current one ends.
/// </summary>
public class UpdateProgress : AbstractZenmevelWindow
{
    private ZenmevelLabel label;

    private UpdateProgress()
        : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
    }

    public static UpdateProgress Instance = new UpdateProgress();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.label = this.AddLabel( 400, 40, string.Empty );
        this.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            Game.Instance.HasCanceledUpdate = true;
            Game.Instance.UpdatesToDownload.Clear();
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.SetFromControls();
    }

    protected override bool SubclassPreRender()
    {
        // The download in progress counts as remaining until it is written.
        int remaining = Game.Instance.UpdatesToDownload.Count + ( Game.Instance.UpdateWWW != null ? 1 : 0 );
        this.label.SetText( Language.Current.GetValue( "DownloadingUpdate" ) + " " + remaining, FontType.LightNormal );
        this.CenterWindow();
        return true;
    }
}
