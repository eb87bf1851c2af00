using UnityEngine;
#if NETCODE
public class ChatPopup : AbstractZenmevelWindow
{
    #region properties
    public string Content = string.Empty;
    private ZenmevelLabel label;
    private ZenmevelTextbox txtInput;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    #endregion

    private ChatPopup()
        : base(WindowOrderTier.Top)
    {
        IsPaletteStyleWindow = true;
        CountsAsMainMenuWindow = false;
        AllowsDragging = false;
    }

    #region public static instance
    public static ChatPopup Instance = new ChatPopup();
    #endregion

    #region Reinitialization
    protected override void SubclassReinitializeForNewGame()
    {
        Content = string.Empty;
    }
    #endregion

    #region logic
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("WindowHeader_Chat");

        label = AddLabel(20, 20, Content);
        IsAlwaysOnTop = true;
        CanBeAutoClosed = false;

        Content = string.Empty;

        this.txtInput = this.AddTextbox(300, 26, string.Empty);

        this.BeginRow();
        this.btnCancel = this.AddButton(200, 26, Language.Current.GetValue("Cancel"), this.ChatPopup_Cancel);
        this.btnConfirm = this.AddButton(200, 26, Language.Current.GetValue("Send"), this.ChatPopup_Send);
        this.EndRow();

        this.SetFromControls();

        CenterWindow();
    }

    public void ChatPopup_Cancel()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    public void ChatPopup_Send()
    {
        Game.Instance.ComposeAndSendIngameChat( txtInput.GetText() );
        
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    protected override void SubclassPreShow()
    {
        ZenmevelSize size = Game.Instance.renderer.MeasureGUIText(Content, 450, FontType.LightNormal);
        label.childBounds.width = size.Width;
        label.childBounds.height = size.Height;
        label.SetText(Content, FontType.LightNormal);

        this.txtInput.childBounds.y = this.label.childBounds.yMax + 10;
        this.txtInput.childBounds.x = this.label.childBounds.x;

        this.btnConfirm.childBounds.y = this.txtInput.childBounds.yMax + 10;

        this.btnCancel.childBounds.y = this.txtInput.childBounds.yMax + 10;

        this.SetFromControls();

        this.txtInput.childBounds.x = (this.Bounds.width - this.txtInput.childBounds.width) / 2;
        this.btnConfirm.childBounds.x = this.btnCancel.childBounds.xMax + 10;
        this.btnCancel.childBounds.x = (this.Bounds.width - this.btnConfirm.childBounds.width - this.btnCancel.childBounds.width - 10) / 2;
    }
    protected override bool SubclassPreRender()
    {

        CenterWindow();

        return base.SubclassPreRender();
    }

    public void Show()
    {
        if (ShouldBeDrawnNextGUIFrame)
            return;

        if (!HasInitialized)
            PreShow();

        ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();
        
        ShouldBeDrawnNextGUIFrame = true;

        this.txtInput.SetText(string.Empty);
        this.txtInput.SetFocus();
        SetFocus();
    }
    #endregion
}
#endif
