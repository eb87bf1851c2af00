/*
 * Provides a context menu entry that fires one key bind on left click, and optionally a second
 * bind on right click, by queuing them as if pressed through the GUI. The constructors read the
 * current key settings once to append the bound keys to the label, and GetStringForDisplay returns
 * that label. HandleMouseover adds the binds' descriptions to the tooltip while the contextual
 * help key is held.
 */
using System;

public class KeyBindContextMenuItem : ContextMenuItem {
    private readonly KeyBind keyBind;
    private readonly KeyBindData bindData;
    private readonly KeyBind rightClickKeyBind;
    private readonly KeyBindData rightClickKeyBindData;
    
    /// <summary>
    /// Suffix that lists the bound keys in parentheses, or empty when no key is bound. It is
    /// computed in the constructor and does not follow later changes to the bindings.
    /// </summary>
    private readonly string bindingDescription;
    public string DisplayText;
    
    public KeyBindContextMenuItem( KeyBind KeyBind, string DisplayText) {
        this.keyBind = KeyBind;
        this.bindData = KeyBindData.GetDataForBind( KeyBind );
        
        bindingDescription = string.Empty;
        if ( Game.Instance.GameSettings.Bindings.Bindings.ContainsKey( keyBind ) ) {
            InputBindings.InputKeyBinding bind = Game.Instance.GameSettings.Bindings.Bindings[ keyBind ];
            
            bindingDescription = bind.GetHumanReadableDescription();
            // Adds the parentheses only when the bind has a readable description, so an unbound
            // entry shows just DisplayText.
            if ( bindingDescription.Length > 0 ) {
                bindingDescription = " (" + bindingDescription + ")";
            }
        }
        
        this.DisplayText = DisplayText;
    }
    public KeyBindContextMenuItem( KeyBind KeyBind, KeyBind RightClickKeyBind, string DisplayText) {
        this.keyBind = KeyBind;
        this.bindData = KeyBindData.GetDataForBind( KeyBind );
        this.rightClickKeyBind = RightClickKeyBind;
        this.rightClickKeyBindData = KeyBindData.GetDataForBind( RightClickKeyBind );

        bindingDescription = string.Empty;
        if ( Game.Instance.GameSettings.Bindings.Bindings.ContainsKey( keyBind ) ) {
            InputBindings.InputKeyBinding bind = Game.Instance.GameSettings.Bindings.Bindings[ keyBind ];
            var hrd = bind.GetHumanReadableDescription();
            // The closing parenthesis is added at the end, once both binds are checked. With both
            // binds described the suffix reads " (left / right)"; with only the right one it reads
            // " (right)".
            if ( hrd.Length > 0 ) {
                bindingDescription = " ("  + hrd;
            }
        }
        
        // KeyBind.None means no right-click bind, so its binding is not looked up.
        if ( RightClickKeyBind != KeyBind.None && Game.Instance.GameSettings.Bindings.Bindings.ContainsKey( rightClickKeyBind ) ) {
            InputBindings.InputKeyBinding bind = Game.Instance.GameSettings.Bindings.Bindings[ rightClickKeyBind ];
            var hrd = bind.GetHumanReadableDescription();
            if ( hrd.Length > 0 ) {
                if ( bindingDescription.Length > 0 ) {
                    bindingDescription += " / " + hrd;
                } else {
                    bindingDescription = " (" + hrd;
                }
            }
        }
        if ( bindingDescription.Length > 0 ) {
            bindingDescription += ")";
        }
        
        this.DisplayText = DisplayText;
    }
    
    public override void HandleClick( ContextMenuClickData ClickData ) {
        if ( ClickData.IsLeftClick ) {
            // The Contains check adds each bind to the frame's list once, and plays the sound
            // once, even if the item is clicked again in the same frame.
            if ( !Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Contains( keyBind ) ) {
                Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Add( keyBind );
                if ( Game.Instance.GameSettings.Bindings.Bindings[keyBind].TriesToAutoCloseContextMenu ) {
                    Game.Instance.CheckForContextMenuAutoClose();
                }
            }
        } else if ( rightClickKeyBind != KeyBind.None && ClickData.IsRightClick ) {
            if ( !Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Contains( rightClickKeyBind ) ) {
                Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Add( rightClickKeyBind );
                if ( Game.Instance.GameSettings.Bindings.Bindings[rightClickKeyBind].TriesToAutoCloseContextMenu ) {
                    Game.Instance.CheckForContextMenuAutoClose();
                }
            }
        }
    }
    
    public override void HandleMouseover() {
        // The tooltip text is only added while the key bind KeyBind.ShowContextualHelpTooltip is held.
        if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowContextualHelpTooltip] ) {
            string displayText;
            // A single bind shows only its description; with two binds the tooltip labels the
            // left-click and right-click descriptions separately.
            if ( rightClickKeyBind == KeyBind.None ) {
                displayText = bindData.Description;
            } else {
                displayText = Language.Current.GetValue ( "KeyBindContextMenuItem_LeftClick" ) + "\n" + bindData.Description
                    + "\n\n" + Language.Current.GetValue ( "KeyBindContextMenuItem_RightClick" ) + "\n" + rightClickKeyBindData.Description + "\n";
            }
            ZenmevelGUIManager.Instance.AddLineToNextTooltip( displayText, TooltipLinePriorityType.Normal );
        }
    }
    
    public override string GetStringForDisplay() {
        return this.DisplayText + this.bindingDescription;
    }
}
