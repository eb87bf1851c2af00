/*
 * Shows a centered overlay with progress text while the game loads or runs a multi-stage process.
 * Each frame, PerformPreGUILogic decides whether progress warrants the overlay and then suppresses
 * it while a confirm popup, the license keys window, the profile menu or the connection status
 * window is drawn. SubclassPreRender fills the label. A multi-stage process message takes priority
 * over a count of remaining items. The last* fields cache what was shown, so the label is only
 * rewritten when something changes.
 */
using UnityEngine;
using System;

/// <summary>
/// Interrupt overlay showing loading progress. It decides its own visibility every frame in
/// PerformPreGUILogic.
/// </summary>
public class LoadingWindow : AbstractZenmevelWindow
{

    private LoadingWindow() : base( WindowOrderTier.Bottom )
    {
        this.IsInterruptWindow = true;
        this.IsCenteredDarkness = true;
        this.IsPaletteStyleWindow = true;
    }

    public static LoadingWindow Instance = new LoadingWindow();

    #region Fields
    private ZenmevelLabel label;
    /// <summary>
    /// Holds the item count from the previous render, so the remaining-items text is only rewritten
    /// when the count moves.
    /// </summary>
    private int lastRemainingItems = 0;

    /// <summary>
    /// Records the unblocked decision separately from ShouldBeDrawnNextGUIFrame, so it stays true
    /// even while another window hides this one.
    /// </summary>
    public bool WouldBeShownIfNotBlocked = false;

    MultiStageProcessType lastMultiStageProcess = MultiStageProcessType.None;
    int lastMultiStageProcessStep = -1;
    string lastLabelText = string.Empty;
    #endregion Fields
    
    #region Methods
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        label = AddLabel(450, 75, string.Empty);
            IsAlwaysOnTop = true;
            CanBeAutoClosed = false;
        SetFromControls();
        CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        this.label.SetText(string.Empty, FontType.LightNormal);
        this.SetFromControls();
    }

    public override void PerformPreGUILogic()
    {
        // The overlay is wanted during any multi-stage process. Otherwise it is wanted only when
        // more than 100 items remain, or any remain at GameStart. For example, 50 remaining shows
        // at GameStart but not later.
        int remaining = Game.Instance.RemainingItems;

        //the loading window would be shown if it weren't out of the way
        if (Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None ||
            remaining > 100 ||
            (remaining > 0 && Game.Instance.RunStatus == RunStatus.GameStart))
            this.WouldBeShownIfNotBlocked = true;
        else
            this.WouldBeShownIfNotBlocked = false;

        //the loading window is actually shown because it's the only thing shown
        if( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame
                || ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame || ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
            this.ShouldBeDrawnNextGUIFrame = this.WouldBeShownIfNotBlocked;
    }

    protected override bool SubclassPreRender()
    {
        if (Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None)
        {
            // The label is only rebuilt and logged when the message, process or step changes,
            // which avoids a log line every frame.
            if (lastLabelText != Game.Instance.CurrentMultiStageProcessMessage || lastMultiStageProcess != Game.Instance.CurrentMultiStageProcess
                || lastMultiStageProcessStep != Game.Instance.CurrentMultiStageProcessStep)
            {
                lastLabelText = Game.Instance.CurrentMultiStageProcessMessage;
                lastMultiStageProcess = Game.Instance.CurrentMultiStageProcess;
                lastMultiStageProcessStep = Game.Instance.CurrentMultiStageProcessStep;
                // The first line is the message, and the second line holds the process name, the
                // step and the current time.
                string fullMessage = lastLabelText + "\n" + lastMultiStageProcess + " (" + lastMultiStageProcessStep + " - " + DateTime.Now + ")";
                Debug.Log(fullMessage);
                this.label.SetText(fullMessage, FontType.LightNormal);
            }
        }
        else if (Game.Instance.RemainingItems > 0 && lastRemainingItems != Game.Instance.RemainingItems)
        {
            this.label.SetText(Language.Current.GetValue("Start_Loading") + Game.Instance.RemainingItems, FontType.LightNormal);
        }

        // This is updated on every frame, even during a multi-stage process, so the
        // remaining-items branch always compares against the immediately preceding frame.
        lastRemainingItems = Game.Instance.RemainingItems;

        this.CenterWindow();

        return true;
    }
    #endregion Methods
}
