/*
 * Edits the keyboard keys of one input binding. Show stores the binding and requests drawing,
 * SubclassPreShow fills the labels and snapshots the three keys, and SubclassPreRender refreshes
 * the button texts and prompt labels on every frame. The three change buttons toggle a capture
 * state shared through Game.Instance.GameSettings.Bindings: CurrentMapping and CurrentMappingType
 * mark which slot of which binding is waiting for a key. Save and Cancel both clear that state and
 * return to InputBindingsMenu. Cancel restores the snapshot, and Save writes the settings to disk.
 */
using UnityEngine;

public class EditInputBindingWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Set by Show; SubclassPreShow and SubclassPreRender dereference it, so it must be non-null
    /// before the window is drawn.
    /// </summary>
    private InputBindings.InputKeyBinding bindingToEdit;

    private ZenmevelLabel bindingNameLabel;
    private ZenmevelLabel bindingDescriptionLabel;
    private ZenmevelLabel bindingContextLabel;
    private ZenmevelLabel binidngCurrentBindLabel;

    private ZenmevelButton keybordModifier1ChangeButton;
    private ZenmevelButton keybordModifier2ChangeButton;
    private ZenmevelButton primaryKeyChangeButton;

    /// <summary>
    /// Each prompt label is visible only while its matching slot of this binding is in capture
    /// mode; SubclassPreRender recomputes this every frame.
    /// </summary>
    private ZenmevelLabel keyboardModifier1ChangingMessageLabel;
    private ZenmevelLabel keyboardModifier2ChangingMessageLabel;
    private ZenmevelLabel primaryChangingMessageLabel;

    //These are stored for the "Cancel" function
    private KeyCode temporaryKeyboardModifier1;
    private KeyCode temporaryKeyboardModifier2;
    private KeyCode temporaryPrimaryKey;

    /// <summary>
    /// The constructor is private, so the static Instance field is the only instance of this
    /// window.
    /// </summary>
    private EditInputBindingWindow() : base(WindowOrderTier.Bottom)
    {
        AllowsDragging = false;
        SuppressesGameHUD = true;
    }

    public static EditInputBindingWindow Instance = new EditInputBindingWindow();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("WindowHeader_EditInputBinding");

        //Binding info
        bindingNameLabel = AddLabel(500, 20, string.Empty);
        bindingDescriptionLabel = AddLabel(500, 120, string.Empty);
        bindingContextLabel = AddLabel(500, 20, string.Empty);
        binidngCurrentBindLabel = AddLabel(500, 20, string.Empty);

        // Empty label used as vertical spacing above the key rows.
        AddLabel(20, 30, string.Empty);

        //Modifier1
        BeginRow();
        AddLabel(150, 20, Language.Current.GetValue("EditInputBinding_Modifier1"));
        // A click while this slot is already capturing ends capture. Any other click starts
        // capture for this slot and overwrites whatever capture was pending. A right click (button
        // 1) during capture also clears the slot to KeyCode 0 before ending.
        keybordModifier1ChangeButton = AddButton(200, 26, string.Empty, delegate
        {
        if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier1)
            {
            if (Event.current.button == 1)
                    bindingToEdit.KeyboardModifierKey1 = 0;

                Game.Instance.GameSettings.Bindings.CurrentMapping = null;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            }
            else
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.KeyboardModifier1;
            }
        });
        keyboardModifier1ChangingMessageLabel = AddLabel(150, 50, Language.Current.GetValue("EditInputBinding_PressDesiredKey"));
        EndRow();

        //Modifier2
        BeginRow();
        AddLabel(150, 20, Language.Current.GetValue("EditInputBinding_Modifier2"));
        // Same toggle as the first modifier button, for the second modifier slot.
        keybordModifier2ChangeButton = AddButton(200, 26, string.Empty, delegate
        {
            if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier2)
            {
                if (Event.current.button == 1)
                    bindingToEdit.KeyboardModifierKey2 = 0;

                Game.Instance.GameSettings.Bindings.CurrentMapping = null;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            }
            else
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.KeyboardModifier2;
            }
        });
        keyboardModifier2ChangingMessageLabel = AddLabel(150, 50, Language.Current.GetValue("EditInputBinding_PressDesiredKey"));
        EndRow();

        //Primary
        BeginRow();
        AddLabel(150, 20, Language.Current.GetValue("EditInputBinding_PrimaryKey"));
        // Same toggle, for the primary key, using mapping type Keyboard.
        primaryKeyChangeButton = AddButton(200, 26, string.Empty, delegate
        {
            if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Keyboard)
            {
                if (Event.current.button == 1)
                    bindingToEdit.KeyboardKey = 0;

                Game.Instance.GameSettings.Bindings.CurrentMapping = null;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            }
            else
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.Keyboard;
            }
        });
        
        primaryChangingMessageLabel = AddLabel(150, 50, Language.Current.GetValue("EditInputBinding_PressDesiredKey"));
        EndRow();

        //Control buttons
        AddLabel(20, 30, string.Empty);
        BeginRow();

        //Save button
        AddButton(150, 26, Language.Current.GetValue("Save"), delegate
        {
            // Capture is ended first, so no slot is still waiting for a key once the window
            // closes.
            Game.Instance.GameSettings.Bindings.CurrentMapping = null;
            Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            // Moves a lone second modifier into the first slot; for example, modifiers (None,
            // LeftShift) are saved as (LeftShift, None).
            if (bindingToEdit.KeyboardModifierKey1 == KeyCode.None && bindingToEdit.KeyboardModifierKey2 != KeyCode.None )
            {
                bindingToEdit.KeyboardModifierKey1 = bindingToEdit.KeyboardModifierKey2;
                bindingToEdit.KeyboardModifierKey2 = KeyCode.None;
            }
            // Writes the settings that hold this binding to disk, then hands display back to
            // InputBindingsMenu.
            Game.Instance.GameSettings.SaveToDisk();
            ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });

        AddLabel(20, 20, string.Empty);

        //Cancel button
        AddButton(150, 26, Language.Current.GetValue("Cancel"), delegate
        {
            Game.Instance.GameSettings.Bindings.CurrentMapping = null;
            Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;
            // Capture edits the binding object in place, so restoring the snapshot is what undoes
            // those edits; nothing is written to disk here.
            bindingToEdit.KeyboardKey = temporaryPrimaryKey;
            bindingToEdit.KeyboardModifierKey1 = temporaryKeyboardModifier1;
            bindingToEdit.KeyboardModifierKey2 = temporaryKeyboardModifier2;
            ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });

        EndRow();
        
        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        // Name and description come from per-bind data. The context label's text key is built by
        // prefixing "InputContext_" to the enum name.
        KeyBindData data = KeyBindData.GetDataForBind(bindingToEdit.Bind);

        bindingNameLabel.SetText(data.Name);
        bindingDescriptionLabel.SetText(data.Description);
        bindingContextLabel.SetText(Language.Current.GetValue("InputContext_" + bindingToEdit.InputContext.ToString()));
        binidngCurrentBindLabel.SetText(bindingToEdit.GetHumanReadableDescription());

        // The snapshot is taken here, after Show has set bindingToEdit and before any capture can
        // change the binding.
        temporaryPrimaryKey = bindingToEdit.KeyboardKey;
        temporaryKeyboardModifier1 = bindingToEdit.KeyboardModifierKey1;
        temporaryKeyboardModifier2 = bindingToEdit.KeyboardModifierKey2;
    }

    protected override bool SubclassPreRender()
    {
        // The window is recentered on every frame, so it stays centered when its size or the
        // screen size changes.
        CenterWindow();

        primaryKeyChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardKey));
        keybordModifier1ChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardModifierKey1));
        keybordModifier2ChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardModifierKey2));

        // Each prompt is shown only when the shared capture state points at this binding and at
        // that label's slot.
        primaryChangingMessageLabel.IsVisible = Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Keyboard;
        keyboardModifier1ChangingMessageLabel.IsVisible = Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier1;
        keyboardModifier2ChangingMessageLabel.IsVisible = Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier2;
        
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Only stores the binding and requests drawing; the labels and the Cancel snapshot are filled
    /// later by SubclassPreShow.
    /// </summary>
    public void Show(InputBindings.InputKeyBinding BindingToEdit)
    {
        ShouldBeDrawnNextGUIFrame = true;
        this.bindingToEdit = BindingToEdit;
    }
}
