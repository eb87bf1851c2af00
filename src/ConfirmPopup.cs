/*
 * Shows a single shared modal confirmation dialog. Show stores the message and two optional
 * callbacks, sets the button captions, records the other visible windows and makes the dialog
 * visible. SubclassPreShow sizes the label to the message and stacks the buttons beneath it,
 * centered. Each click handler hides the dialog and then runs its callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfirmPopup : AbstractZenmevelWindow
{
    #region properties
    public string Content = string.Empty;
    private ZenmevelLabel label;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    /// <summary>
    /// The callbacks are replaced on every Show and may be null, in which case the click only
    /// closes the dialog.
    /// </summary>
    private ZenmevelButtonClickDelegate ConfirmClickedDelegate;
    private ZenmevelButtonClickDelegate CancelClickedDelegate;
    /// <summary>
    /// Lists the other windows that were visible at the last Show; it is cleared on a new game.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> windowsVisibleOnLastShow = new List<AbstractZenmevelWindow>();
    #endregion

    private ConfirmPopup()
        : base(WindowOrderTier.Bottom)
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        IsInterruptWindow = true;
        IsCenteredDarkness = true;
    }

    #region public static instance
    public static ConfirmPopup Instance = new ConfirmPopup();
    #endregion

    #region Reinitialization
    protected override void SubclassReinitializeForNewGame()
    {
        Content = string.Empty;
        windowsVisibleOnLastShow.Clear();
    }
    #endregion

    #region logic
    protected override void SubclassInit()
    {
        label = AddLabel(20, 20, Content);
        btnConfirm = AddButton(200, 26, Language.Current.GetValue("OK"), this.HandleConfirmClick);
        btnCancel = AddButton(200, 26, Language.Current.GetValue("Cancel"), this.HandleCancelClick);

        SetFromControls();
        CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // The label is sized to the message measured at a width of 450.
        ZenmevelSize size = Game.Instance.renderer.MeasureGUIText(Content, 450, FontType.LightNormal);
        label.childBounds.width = size.Width;
        label.childBounds.height = size.Height;
        label.SetText(Content, FontType.LightNormal);

        // Stacks the buttons vertically: Confirm 10 pixels below the label and Cancel 10 pixels
        // below Confirm.
        btnConfirm.childBounds.y = label.childBounds.yMax + 10;
        btnConfirm.childBounds.x = label.childBounds.x;

        btnCancel.childBounds.y = btnConfirm.childBounds.yMax + 10;
        btnCancel.childBounds.x = btnConfirm.childBounds.x;

        SetFromControls();

        // Horizontal centering uses Bounds.width as read after SetFromControls. For example, a
        // width of 470 and a 200-wide button give x = 135.
        btnConfirm.childBounds.x = (Bounds.width - btnConfirm.childBounds.width) / 2;
        btnCancel.childBounds.x = (Bounds.width - btnCancel.childBounds.width) / 2;
    }
    protected override bool SubclassPreRender()
    {
        CenterWindow();

        return base.SubclassPreRender();
    }

    public void Show(string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate)
    {
        // Passing null for both captions keeps the default OK and Cancel labels.
        Show(Content, ConfirmClickedDelegate, CancelClickedDelegate, null, null);
    }
    public void Show(string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate, string CustomConfirmButtonContent, string CustomCancelButtonContent)
    {
        // While the dialog is already open, a new Show is ignored, and the earlier message and
        // callbacks stay in place.
        if (ShouldBeDrawnNextGUIFrame)
            return;

        if (!HasInitialized)
            PreShow();

        //grab the list of windows that are visible
        windowsVisibleOnLastShow.Clear();
        foreach (AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows)
        {
            //ignore self
            if (window.ShouldBeDrawnNextGUIFrame && window != this)
                windowsVisibleOnLastShow.Add(window);
        }

        this.Content = Content;
        this.ConfirmClickedDelegate = ConfirmClickedDelegate;
        this.CancelClickedDelegate = CancelClickedDelegate;

        // Only null selects the default text; any other string, even an empty one, is used as
        // given.
        if (CustomConfirmButtonContent == null)
            btnConfirm.SetText(Language.Current.GetValue("OK"));
        else
            btnConfirm.SetText(CustomConfirmButtonContent);

        if (CustomCancelButtonContent == null)
            btnCancel.SetText(Language.Current.GetValue("Cancel"));
        else
            btnCancel.SetText(CustomCancelButtonContent);


        ShouldBeDrawnNextGUIFrame = true;
    }
    public void HandleConfirmClick()
    {
        // Ignores clicks while the dialog is hidden, so each callback runs at most once per Show.
        if (!ShouldBeDrawnNextGUIFrame)
            return;

        // The dialog hides before the callback runs, so a Show from the callback opens again.
        ShouldBeDrawnNextGUIFrame = false;
        if (this.ConfirmClickedDelegate != null)
            this.ConfirmClickedDelegate();
    }
    public void HandleCancelClick()
    {
        if (!ShouldBeDrawnNextGUIFrame)
            return;

        // Hidden before the callback runs, in the same order as the confirm handler.
        ShouldBeDrawnNextGUIFrame = false;
        if (this.CancelClickedDelegate != null)
            this.CancelClickedDelegate();
    }
    #endregion
}
