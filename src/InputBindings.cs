/*
 * Holds one player's key bindings, fills them with defaults, and turns Unity key state into
 * KeyBind events on Game.Instance once per frame. CreateDefaultInputBindings builds one
 * InputKeyBinding per KeyBind and indexes it by context. ReassignBinding and the capture branch of
 * CheckKeys later change the keys inside those same objects. CheckKeys filters bindings by the
 * static ActiveInputContexts flags, removes clashes through GetInputContextRelationship and a
 * modifier-count pass, then logs and fires what remains. Setting CurrentMapping switches CheckKeys
 * from firing bindings to writing the next pressed key into that binding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An instance holds the binding table and the capture state. Everything else here is static and
/// shared by all instances, including the scratch lists CheckKeys reuses, so CheckKeys calls on two
/// instances must not overlap.
/// </summary>
public class InputBindings {

    /// <summary>
    /// When non-null, CheckKeys fires no binding at all and only writes captured keys into this
    /// object. Capture writes straight into the fields, so if this is one of the objects in
    /// Bindings, the new key takes effect at once.
    /// </summary>
    [NonSerialized]//just some temp data
    public InputBindings.InputKeyBinding CurrentMapping;
    /// <summary>
    /// Picks the slot that capture fills. Keyboard and the two modifier types scan keyboard codes,
    /// Mouse scans mouse buttons and Joystick scans joystick buttons. With any other value,
    /// CheckKeys captures nothing while CurrentMapping is set.
    /// </summary>
    [NonSerialized]//just some temp data
    public KeyBindMappingType CurrentMappingType;


    /// <summary>
    /// Keyboard bindings whose keys are held in the current call, each paired with its KeyBind.
    /// CheckKeys clears it before the first pass, removes entries during the context and modifier
    /// passes, and fires what is left. Because it is static, the same list is reused every frame
    /// instead of allocating a new one.
    /// </summary>
    private static readonly List<System.Collections.Generic.KeyValuePair<KeyBind, InputBindings.InputKeyBinding>> CheckKeys_keyboardBindingsToFire = new List<System.Collections.Generic.KeyValuePair<KeyBind, InputBindings.InputKeyBinding>>();
    /// <summary>
    /// KeyBinds that were taken out of the pending list during this call because a later binding's
    /// context overrode them. It is cleared at the start of each resolution.
    /// </summary>
    private static readonly List<KeyBind> CheckKeys_keyBindsSuppressedByOverridingContextBindingThisCall = new List<KeyBind>();

    /// <summary>
    /// Keyboard codes followed by mouse codes, filled once by the static constructor.
    /// </summary>
    public static readonly List<KeyCode> AllKeyCodes = new List<KeyCode>(); 
    /// <summary>
    /// Choices for a main keyboard key. Shift, Ctrl and Alt are included because several defaults
    /// use a modifier as the main key, such as Ctrl, Alt, Shift and the BuildModifier binds.
    /// </summary>
    public static readonly List<KeyCode> KeyboardKeys = new List<KeyCode>();
    /// <summary>
    /// The static constructor gives this list only its None entry.
    /// </summary>
    public static readonly List<KeyCode> KeyboardModifierKeys = new List<KeyCode>();
    public static readonly List<KeyCode> MouseKeys = new List<KeyCode>();
    /// <summary>
    /// Joystick codes are kept apart from AllKeyCodes and are matched only through a binding's
    /// JoystickKey slot.
    /// </summary>
    public static readonly List<KeyCode> JoystickKeys = new List<KeyCode>();

    /// <summary>
    /// One flag per InputContext, indexed by enum value. CheckKeys only reads it. Every flag starts
    /// false, so no binding fires until some context has been switched on.
    /// </summary>
    public static bool[] ActiveInputContexts = new bool [ (int) InputContext.Length ];
    /// <summary>
    /// Context-by-context relationship table. It stays null until the first
    /// GetInputContextRelationship call fills it.
    /// </summary>
    private static InputContextRelationship [,] inputContextRelationships = null;

    /// <summary>
    /// Main lookup from KeyBind to its binding. CheckKeys walks every entry on each active frame,
    /// and ReassignBinding edits entries in place. The objects are the same instances held in
    /// BindingsByContext, so key changes show through both.
    /// </summary>
    public Dictionary<KeyBind, InputKeyBinding> Bindings = new Dictionary<KeyBind, InputKeyBinding>();

    // Maps each input context to a collection of the key bindings that use that context.
    public readonly Dictionary<InputContext, List<InputKeyBinding>> BindingsByContext = new Dictionary<InputContext, List<InputKeyBinding>>();

    /// <summary>
    /// The constructor is private, so instances come only from inside the class;
    /// CreateDefaultInputBindings is the factory that produces them.
    /// </summary>
    private InputBindings()   {   }

    /// <summary>
    /// Builds the key lists once. The Count check keeps a second run from adding entries twice.
    /// Each list starts with KeyCode.None, presumably as an unbound choice. AllKeyCodes joins the
    /// keyboard and mouse lists but not the joystick list, so it holds two None entries.
    /// </summary>
    static InputBindings()  {
        if ( AllKeyCodes.Count > 0 )
            return;

        KeyboardKeys.Add( KeyCode.None );
        KeyboardModifierKeys.Add( KeyCode.None );
        MouseKeys.Add( KeyCode.None );
        JoystickKeys.Add( KeyCode.None );
        
        // Keyboard codes are added in groups: control keys, printable symbols, digits and letters,
        // keypad, navigation keys, F1 to F15, then the modifiers and Print. Nothing sorts the list
        // afterwards, so this order is the list order.
        KeyboardKeys.Add( KeyCode.Backspace );
        KeyboardKeys.Add( KeyCode.Tab );
        KeyboardKeys.Add( KeyCode.Clear );
        KeyboardKeys.Add( KeyCode.Return );

		KeyboardKeys.Add( KeyCode.Pause );
		KeyboardKeys.Add( KeyCode.Escape );
		KeyboardKeys.Add( KeyCode.Space );
		KeyboardKeys.Add( KeyCode.Exclaim );
		KeyboardKeys.Add( KeyCode.DoubleQuote );
		KeyboardKeys.Add( KeyCode.Hash );
		KeyboardKeys.Add( KeyCode.Dollar );
		KeyboardKeys.Add( KeyCode.Ampersand );
		KeyboardKeys.Add( KeyCode.Quote );
		KeyboardKeys.Add( KeyCode.LeftParen );
		KeyboardKeys.Add( KeyCode.RightParen );
		KeyboardKeys.Add( KeyCode.Asterisk );
		KeyboardKeys.Add( KeyCode.Plus );
		KeyboardKeys.Add( KeyCode.Comma );
		KeyboardKeys.Add( KeyCode.Minus );
		KeyboardKeys.Add( KeyCode.Period );
		KeyboardKeys.Add( KeyCode.Slash );
		KeyboardKeys.Add( KeyCode.Alpha0 );
		KeyboardKeys.Add( KeyCode.Alpha1 );
		KeyboardKeys.Add( KeyCode.Alpha2 );
		KeyboardKeys.Add( KeyCode.Alpha3 );
		KeyboardKeys.Add( KeyCode.Alpha4 );
		KeyboardKeys.Add( KeyCode.Alpha5 );
		KeyboardKeys.Add( KeyCode.Alpha6 );
		KeyboardKeys.Add( KeyCode.Alpha7 );
		KeyboardKeys.Add( KeyCode.Alpha8 );
		KeyboardKeys.Add( KeyCode.Alpha9 );
		KeyboardKeys.Add( KeyCode.Colon );
		KeyboardKeys.Add( KeyCode.Semicolon );
		KeyboardKeys.Add( KeyCode.Less );
		KeyboardKeys.Add( KeyCode.Equals );
		KeyboardKeys.Add( KeyCode.Greater );
		KeyboardKeys.Add( KeyCode.Question );
		KeyboardKeys.Add( KeyCode.At );
		KeyboardKeys.Add( KeyCode.LeftBracket );
		KeyboardKeys.Add( KeyCode.Backslash );
		KeyboardKeys.Add( KeyCode.RightBracket );
		KeyboardKeys.Add( KeyCode.Caret );
		KeyboardKeys.Add( KeyCode.Underscore );
		KeyboardKeys.Add( KeyCode.BackQuote );
		KeyboardKeys.Add( KeyCode.A );
		KeyboardKeys.Add( KeyCode.B );
		KeyboardKeys.Add( KeyCode.C );
		KeyboardKeys.Add( KeyCode.D );
		KeyboardKeys.Add( KeyCode.E );
		KeyboardKeys.Add( KeyCode.F );
		KeyboardKeys.Add( KeyCode.G );
		KeyboardKeys.Add( KeyCode.H );
		KeyboardKeys.Add( KeyCode.I );
		KeyboardKeys.Add( KeyCode.J );
		KeyboardKeys.Add( KeyCode.K );
		KeyboardKeys.Add( KeyCode.L );
		KeyboardKeys.Add( KeyCode.M );
		KeyboardKeys.Add( KeyCode.N );
		KeyboardKeys.Add( KeyCode.O );
		KeyboardKeys.Add( KeyCode.P );
		KeyboardKeys.Add( KeyCode.Q );
		KeyboardKeys.Add( KeyCode.R );
		KeyboardKeys.Add( KeyCode.S );
		KeyboardKeys.Add( KeyCode.T );
		KeyboardKeys.Add( KeyCode.U );
		KeyboardKeys.Add( KeyCode.V );
		KeyboardKeys.Add( KeyCode.W );
		KeyboardKeys.Add( KeyCode.X );
		KeyboardKeys.Add( KeyCode.Y );
		KeyboardKeys.Add( KeyCode.Z );
		KeyboardKeys.Add( KeyCode.Delete );

		KeyboardKeys.Add( KeyCode.Keypad0 );
		KeyboardKeys.Add( KeyCode.Keypad1 );
		KeyboardKeys.Add( KeyCode.Keypad2 );
		KeyboardKeys.Add( KeyCode.Keypad3 );
		KeyboardKeys.Add( KeyCode.Keypad4 );
		KeyboardKeys.Add( KeyCode.Keypad5 );
		KeyboardKeys.Add( KeyCode.Keypad6 );
		KeyboardKeys.Add( KeyCode.Keypad7 );
		KeyboardKeys.Add( KeyCode.Keypad8 );
		KeyboardKeys.Add( KeyCode.Keypad9 );
		KeyboardKeys.Add( KeyCode.KeypadPeriod );
		KeyboardKeys.Add( KeyCode.KeypadDivide );
		KeyboardKeys.Add( KeyCode.KeypadMultiply );
		KeyboardKeys.Add( KeyCode.KeypadMinus );
		KeyboardKeys.Add( KeyCode.KeypadPlus );
		KeyboardKeys.Add( KeyCode.KeypadEnter );
		KeyboardKeys.Add( KeyCode.KeypadEquals );

		KeyboardKeys.Add( KeyCode.UpArrow );
		KeyboardKeys.Add( KeyCode.DownArrow );
		KeyboardKeys.Add( KeyCode.RightArrow );
		KeyboardKeys.Add( KeyCode.LeftArrow );
		KeyboardKeys.Add( KeyCode.Insert );
		KeyboardKeys.Add( KeyCode.Home );
		KeyboardKeys.Add( KeyCode.End );
		KeyboardKeys.Add( KeyCode.PageUp );
		KeyboardKeys.Add( KeyCode.PageDown );

		KeyboardKeys.Add( KeyCode.F1 );
		KeyboardKeys.Add( KeyCode.F2 );
		KeyboardKeys.Add( KeyCode.F3 );
		KeyboardKeys.Add( KeyCode.F4 );
		KeyboardKeys.Add( KeyCode.F5 );
		KeyboardKeys.Add( KeyCode.F6 );
		KeyboardKeys.Add( KeyCode.F7 );
		KeyboardKeys.Add( KeyCode.F8 );
		KeyboardKeys.Add( KeyCode.F9 );
		KeyboardKeys.Add( KeyCode.F10 );
		KeyboardKeys.Add( KeyCode.F11 );
		KeyboardKeys.Add( KeyCode.F12 );
		KeyboardKeys.Add( KeyCode.F13 );
		KeyboardKeys.Add( KeyCode.F14 );
		KeyboardKeys.Add( KeyCode.F15 );

        //modifier keys
		KeyboardKeys.Add( KeyCode.LeftShift );
		KeyboardKeys.Add( KeyCode.RightShift );
		KeyboardKeys.Add( KeyCode.LeftControl );
		KeyboardKeys.Add( KeyCode.RightControl );
		KeyboardKeys.Add( KeyCode.LeftAlt );
		KeyboardKeys.Add( KeyCode.RightAlt );

        KeyboardKeys.Add( KeyCode.Print );

        
        //mouse
        MouseKeys.Add( KeyCode.Mouse0 ) ;
		MouseKeys.Add( KeyCode.Mouse1 );
		MouseKeys.Add( KeyCode.Mouse2 );
		MouseKeys.Add( KeyCode.Mouse3 );
		MouseKeys.Add( KeyCode.Mouse4 );
		MouseKeys.Add( KeyCode.Mouse5 );
		MouseKeys.Add( KeyCode.Mouse6 );

        // Twenty generic joystick buttons come first, then twenty each for joysticks 1, 2 and 3.
        // That makes 80 codes after None.
        JoystickKeys.Add( KeyCode.JoystickButton0 );
		JoystickKeys.Add( KeyCode.JoystickButton1 );
		JoystickKeys.Add( KeyCode.JoystickButton2 );
		JoystickKeys.Add( KeyCode.JoystickButton3 );
		JoystickKeys.Add( KeyCode.JoystickButton4 );
		JoystickKeys.Add( KeyCode.JoystickButton5 );
		JoystickKeys.Add( KeyCode.JoystickButton6 );
		JoystickKeys.Add( KeyCode.JoystickButton7 );
		JoystickKeys.Add( KeyCode.JoystickButton8 );
		JoystickKeys.Add( KeyCode.JoystickButton9 );
		JoystickKeys.Add( KeyCode.JoystickButton10 );
		JoystickKeys.Add( KeyCode.JoystickButton11 );
		JoystickKeys.Add( KeyCode.JoystickButton12 );
		JoystickKeys.Add( KeyCode.JoystickButton13 );
		JoystickKeys.Add( KeyCode.JoystickButton14 );
		JoystickKeys.Add( KeyCode.JoystickButton15 );
		JoystickKeys.Add( KeyCode.JoystickButton16 );
		JoystickKeys.Add( KeyCode.JoystickButton17 );
		JoystickKeys.Add( KeyCode.JoystickButton18 );
		JoystickKeys.Add( KeyCode.JoystickButton19 );
		JoystickKeys.Add( KeyCode.Joystick1Button0 );
		JoystickKeys.Add( KeyCode.Joystick1Button1 );
		JoystickKeys.Add( KeyCode.Joystick1Button2 );
		JoystickKeys.Add( KeyCode.Joystick1Button3 );
		JoystickKeys.Add( KeyCode.Joystick1Button4 );
		JoystickKeys.Add( KeyCode.Joystick1Button5 );
		JoystickKeys.Add( KeyCode.Joystick1Button6 );
		JoystickKeys.Add( KeyCode.Joystick1Button7 );
		JoystickKeys.Add( KeyCode.Joystick1Button8 );
		JoystickKeys.Add( KeyCode.Joystick1Button9 );
		JoystickKeys.Add( KeyCode.Joystick1Button10 );
		JoystickKeys.Add( KeyCode.Joystick1Button11 );
		JoystickKeys.Add( KeyCode.Joystick1Button12 );
		JoystickKeys.Add( KeyCode.Joystick1Button13 );
		JoystickKeys.Add( KeyCode.Joystick1Button14 );
		JoystickKeys.Add( KeyCode.Joystick1Button15 );
		JoystickKeys.Add( KeyCode.Joystick1Button16 );
		JoystickKeys.Add( KeyCode.Joystick1Button17 );
		JoystickKeys.Add( KeyCode.Joystick1Button18 );
		JoystickKeys.Add( KeyCode.Joystick1Button19 );
		JoystickKeys.Add( KeyCode.Joystick2Button0 );
		JoystickKeys.Add( KeyCode.Joystick2Button1 );
		JoystickKeys.Add( KeyCode.Joystick2Button2 );
		JoystickKeys.Add( KeyCode.Joystick2Button3 );
		JoystickKeys.Add( KeyCode.Joystick2Button4 );
		JoystickKeys.Add( KeyCode.Joystick2Button5 );
		JoystickKeys.Add( KeyCode.Joystick2Button6 );
		JoystickKeys.Add( KeyCode.Joystick2Button7 );
		JoystickKeys.Add( KeyCode.Joystick2Button8 );
		JoystickKeys.Add( KeyCode.Joystick2Button9 );
		JoystickKeys.Add( KeyCode.Joystick2Button10 );
		JoystickKeys.Add( KeyCode.Joystick2Button11 );
		JoystickKeys.Add( KeyCode.Joystick2Button12 );
		JoystickKeys.Add( KeyCode.Joystick2Button13 );
		JoystickKeys.Add( KeyCode.Joystick2Button14 );
		JoystickKeys.Add( KeyCode.Joystick2Button15 );
		JoystickKeys.Add( KeyCode.Joystick2Button16 );
		JoystickKeys.Add( KeyCode.Joystick2Button17 );
		JoystickKeys.Add( KeyCode.Joystick2Button18 );
		JoystickKeys.Add( KeyCode.Joystick2Button19 );
		JoystickKeys.Add( KeyCode.Joystick3Button0 );
		JoystickKeys.Add( KeyCode.Joystick3Button1 );
		JoystickKeys.Add( KeyCode.Joystick3Button2 );
		JoystickKeys.Add( KeyCode.Joystick3Button3 );
		JoystickKeys.Add( KeyCode.Joystick3Button4 );
		JoystickKeys.Add( KeyCode.Joystick3Button5 );
		JoystickKeys.Add( KeyCode.Joystick3Button6 );
		JoystickKeys.Add( KeyCode.Joystick3Button7 );
		JoystickKeys.Add( KeyCode.Joystick3Button8 );
		JoystickKeys.Add( KeyCode.Joystick3Button9 );
		JoystickKeys.Add( KeyCode.Joystick3Button10 );
		JoystickKeys.Add( KeyCode.Joystick3Button11 );
		JoystickKeys.Add( KeyCode.Joystick3Button12 );
		JoystickKeys.Add( KeyCode.Joystick3Button13 );
		JoystickKeys.Add( KeyCode.Joystick3Button14 );
		JoystickKeys.Add( KeyCode.Joystick3Button15 );
		JoystickKeys.Add( KeyCode.Joystick3Button16 );
		JoystickKeys.Add( KeyCode.Joystick3Button17 );
		JoystickKeys.Add( KeyCode.Joystick3Button18 );
        JoystickKeys.Add( KeyCode.Joystick3Button19 );

        

        foreach ( KeyCode keyCode in KeyboardKeys ) 
            AllKeyCodes.Add ( keyCode );
        foreach ( KeyCode keyCode in MouseKeys ) 
            AllKeyCodes.Add( keyCode );
    }

    /// <summary>
    /// Fills a binding for every KeyBind from ShowInGameMenu up to _Length. Any value without a
    /// case keeps KeyboardKey None and the first InputContext value. Several defaults share one key
    /// in related contexts, for example Alpha1 for control groups in game and for priority in
    /// galaxy view. CheckKeys settles such clashes by context and modifiers.
    /// </summary>
    public static InputBindings CreateDefaultInputBindings() {
        // A fresh instance and fresh InputKeyBinding objects are made on each call. Editing one
        // set of bindings therefore never changes another set.
        InputBindings ib = new InputBindings();
        // KeyBind values are walked by incrementing, so every integer between the two bounds gets
        // a binding, whether or not it has a case below.
        for ( KeyBind keybind = KeyBind.ShowInGameMenu; keybind < KeyBind.Length; keybind++ ) {
            InputKeyBinding tib = new InputKeyBinding( keybind );
            // The binding is registered before the switch fills it in. The dictionary holds the
            // same object, so the assignments below land in Bindings.
            ib.Bindings[ keybind ] = tib;
            switch ( keybind ) {
                // When a confirm, chat or textbox popup, or the stats chat tab, is drawn,
                // CheckKeys consumes Escape before resolution. Escape reaches this binding only
                // without such a popup.
                case KeyBind.ShowInGameMenu:
                    tib.KeyboardKey = KeyCode.Escape;
                    tib.InputContext = InputContext.InGame;
                    break;
                // Ctrl, Alt and Shift are generic modifier bindings in AnyTime. CheckInputForKey
                // accepts either side by default, so they also report right-side presses.
                case KeyBind.Ctrl:
                    tib.KeyboardKey = KeyCode.LeftControl;
                    tib.InputContext = InputContext.AnyTime;
                    break;
                // Several bindings share LeftControl in PlanetView. Same-context pairs give None,
                // and the second pass finds no modifiers to rank them by, so holding Ctrl logs
                // every one of them together. That includes ShowWormholesOnTopOfShips,
                // BuildModifier_AutoPlaceUnitsAtPlanet, SelectionModifier_SelectAll,
                // GoThroughWormhole and SkipMilitaryRelatedExclusionWithDragSelection.
                case KeyBind.ShowWormholesOnTopOfShips:
					tib.KeyboardKey = KeyCode.LeftControl;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.BuildModifier_AutoPlaceUnitsAtPlanet:
					tib.KeyboardKey = KeyCode.LeftControl;
                    tib.InputContext = InputContext.PlanetView;
					break;
				// Build10 uses Alt and Build5 uses Ctrl, both in WithSelection. Their main keys
				// differ and neither has a modifier, so holding both keys keeps both bindings.
				case KeyBind.BuildModifier_Build10:
					tib.KeyboardKey = KeyCode.LeftAlt;
					tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.BuildModifier_Build5:
					tib.KeyboardKey = KeyCode.LeftControl;
					tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.SelectionModifier_SelectAll:
					tib.KeyboardKey = KeyCode.LeftControl;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.SelectionModifier_AddToSelection:
					tib.KeyboardKey = KeyCode.LeftShift;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ShowAllPlanetNames:
					tib.KeyboardKey = KeyCode.LeftControl;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.GoThroughWormhole:
					tib.KeyboardKey = KeyCode.LeftControl;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.SkipMilitaryRelatedExclusionWithDragSelection:
					tib.KeyboardKey = KeyCode.LeftControl;
                    tib.InputContext = InputContext.PlanetView;
					break;
				// HideAllShipTextPopups and ShowAllMyShipPathLines share LeftAlt in InGame. They
				// are never separated, so holding Alt logs both.
				case KeyBind.HideAllShipTextPopups:
					tib.KeyboardKey = KeyCode.LeftAlt;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ShowControlGroupAssignments:
					tib.KeyboardKey = KeyCode.LeftAlt;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ShowAttackPowerModifiers:
					tib.KeyboardKey = KeyCode.LeftAlt;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ShowAllMyShipPathLines:
					tib.KeyboardKey = KeyCode.LeftAlt;
					tib.InputContext = InputContext.InGame;
					break;
				// The Debug binding is flagged to work while a textbox window is open, so F3 still
				// reaches it during typing.
				case KeyBind.Debug:
					tib.KeyboardKey = KeyCode.F3;
					tib.InputContext = InputContext.AnyTime;
                    tib.HappensEvenWhenTextboxVisible = true;
					break;
				// The FilterMark digits share Alpha0 to Alpha5 with ControlGroup_0 to
				// ControlGroup_5, all in InGame. Trace for Alpha1: both are pending, their shared
				// context gives None, and neither has a modifier. Both are logged, and both get
				// OnKeyDownFirst on the press frame.
				case KeyBind.ActivateSelectionFilter_UKB1:
					tib.KeyboardKey = KeyCode.N;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FilterMarkLevel0_UKB1:
					tib.KeyboardKey = KeyCode.Alpha0;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FilterMarkLevel1_UKB1:
					tib.KeyboardKey = KeyCode.Alpha1;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FilterMarkLevel2_UKB1:
					tib.KeyboardKey = KeyCode.Alpha2;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FilterMarkLevel3_UKB1:
					tib.KeyboardKey = KeyCode.Alpha3;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FilterMarkLevel4_UKB1:
					tib.KeyboardKey = KeyCode.Alpha4;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FilterMarkLevel5_UKB1:
					tib.KeyboardKey = KeyCode.Alpha5;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FilterHasEngineDamage_UKB1:
					tib.KeyboardKey = KeyCode.Alpha7;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ReverseEngineDamageFilter_UKB1:
					tib.KeyboardKey = KeyCode.Space;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FilterLessThanThirdHealth_UKB1:
					tib.KeyboardKey = KeyCode.Alpha8;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FilterLessThanTwoThirdsHealth_UKB1:
					tib.KeyboardKey = KeyCode.Alpha9;
					tib.InputContext = InputContext.InGame;
					break;
				// Each sim-speed action has a main bind and an alias bind, on Equals or KeypadPlus
				// and on Minus or KeypadMinus. They are separate KeyBinds, so each reports under
				// its own value.
				case KeyBind.SimSpeedPlus:
					tib.KeyboardKey = KeyCode.Equals;
					tib.InputContext = InputContext.AnyTime;
					break;
				case KeyBind.AliasSimSpeedPlus:
					tib.KeyboardKey = KeyCode.KeypadPlus;
					tib.InputContext = InputContext.AnyTime;
					break;
				case KeyBind.SimSpeedMinus:
					tib.KeyboardKey = KeyCode.Minus;
					tib.InputContext = InputContext.AnyTime;
					break;
				case KeyBind.AliasSimSpeedMinus:
					tib.KeyboardKey = KeyCode.KeypadMinus;
					tib.InputContext = InputContext.AnyTime;
					break;
				// OpenChatPopup and AdvanceTutorial share Return in InGame, so both fire together.
				// When a popup is drawn, Return is handed to the popup first and reaches neither
				// of them.
				case KeyBind.OpenChatPopup:
					tib.KeyboardKey = KeyCode.Return;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.AdvanceTutorial:
					tib.KeyboardKey = KeyCode.Return;
					tib.InputContext = InputContext.InGame;
					break;
				// Tab sits in InGame with no other default on it, so it fires in any in-game view.
				case KeyBind.SwitchBetweenPlanetAndGalaxyView:
					tib.KeyboardKey = KeyCode.Tab;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.Alt:
					tib.KeyboardKey = KeyCode.LeftAlt;
					tib.InputContext = InputContext.AnyTime;
					break;
				case KeyBind.Shift:
					tib.KeyboardKey = KeyCode.LeftShift;
					tib.InputContext = InputContext.AnyTime;
					break;
				case KeyBind.SmoothZoomIn:
					tib.KeyboardKey = KeyCode.PageUp;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.SmoothZoomOut:
					tib.KeyboardKey = KeyCode.PageDown;
					tib.InputContext = InputContext.PlanetView;
					break;
				// Q, W, E and R zoom in PlanetView, and the same letters set galaxy display modes
				// in GalaxyView. When both contexts are active, GetInputContextRelationship
				// decides whether one suppresses the other.
				case KeyBind.ZoomToPredefinedLevel1:
					tib.KeyboardKey = KeyCode.Q;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ZoomToPredefinedLevel2:
					tib.KeyboardKey = KeyCode.W;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ZoomToPredefinedLevel3:
					tib.KeyboardKey = KeyCode.E;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ZoomToPredefinedLevel4:
					tib.KeyboardKey = KeyCode.R;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ScrollUp:
					tib.KeyboardKey = KeyCode.UpArrow;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ScrollDown:
					tib.KeyboardKey = KeyCode.DownArrow;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ScrollLeft:
					tib.KeyboardKey = KeyCode.LeftArrow;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ScrollRight:
					tib.KeyboardKey = KeyCode.RightArrow;
					tib.InputContext = InputContext.PlanetView;
					break;
				// Z, X and A appear in many contexts: X also in control-group, attack-move and
				// galaxy binds, and A also in selection-circle, energy and galaxy binds. Which of
				// them survive depends on the active contexts and the held modifiers.
				case KeyBind.ShowRanges:
					tib.KeyboardKey = KeyCode.Z;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.SuppressShowRangesFilter:
					tib.KeyboardKey = KeyCode.X;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.DisplayShowRangesAtCursor:
					tib.KeyboardKey = KeyCode.A;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.CenterOnSelection_UKB1:
					tib.KeyboardKey = KeyCode.Space;
					tib.InputContext = InputContext.PlanetView;
					break;
				// Pause and P are two KeyBinds for the same toggle, both in InGame.
				case KeyBind.InitiateTogglePauseGame:
					tib.KeyboardKey = KeyCode.Pause;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.InitiateTogglePauseGameAlias:
					tib.KeyboardKey = KeyCode.P;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.GoToMostRecentFlare:
					tib.KeyboardKey = KeyCode.BackQuote;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.SelectFirstIdleShipInSelection:
					tib.KeyboardKey = KeyCode.Backslash;
					tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.TakeScreenshot:
					tib.KeyboardKey = KeyCode.F12;
					tib.InputContext = InputContext.AnyTime;
                    tib.HappensEvenWhenTextboxVisible = true;
					break;
				case KeyBind.ControlGroup_0:
					tib.KeyboardKey = KeyCode.Alpha0;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ControlGroup_1:
					tib.KeyboardKey = KeyCode.Alpha1;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ControlGroup_2:
					tib.KeyboardKey = KeyCode.Alpha2;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ControlGroup_3:
					tib.KeyboardKey = KeyCode.Alpha3;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ControlGroup_4:
					tib.KeyboardKey = KeyCode.Alpha4;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ControlGroup_5:
					tib.KeyboardKey = KeyCode.Alpha5;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ControlGroup_6:
					tib.KeyboardKey = KeyCode.Alpha6;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ControlGroup_7:
					tib.KeyboardKey = KeyCode.Alpha7;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ControlGroup_8:
					tib.KeyboardKey = KeyCode.Alpha8;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ControlGroup_9:
					tib.KeyboardKey = KeyCode.Alpha9;
					tib.InputContext = InputContext.InGame;
					break;
                // The priority digits repeat Alpha0 to Alpha9 in GalaxyView, next to the InGame
                // control groups. When both contexts are active, the relationship lookup decides
                // whether a digit press reaches one or both.
                case KeyBind.SetPriorityTo_0:
					tib.KeyboardKey = KeyCode.Alpha0;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetPriorityTo_1:
					tib.KeyboardKey = KeyCode.Alpha1;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetPriorityTo_2:
					tib.KeyboardKey = KeyCode.Alpha2;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetPriorityTo_3:
					tib.KeyboardKey = KeyCode.Alpha3;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetPriorityTo_4:
					tib.KeyboardKey = KeyCode.Alpha4;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetPriorityTo_5:
					tib.KeyboardKey = KeyCode.Alpha5;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetPriorityTo_6:
					tib.KeyboardKey = KeyCode.Alpha6;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetPriorityTo_7:
					tib.KeyboardKey = KeyCode.Alpha7;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetPriorityTo_8:
					tib.KeyboardKey = KeyCode.Alpha8;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetPriorityTo_9:
					tib.KeyboardKey = KeyCode.Alpha9;
                    tib.InputContext = InputContext.GalaxyView;
					break;
				// Question opens planet notes in GalaxyView and centres on a wormhole in
				// PlanetView.
				case KeyBind.OpenPlanetNotes:
					tib.KeyboardKey = KeyCode.Question;
					tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.StartFlare:
					tib.KeyboardKey = KeyCode.F;
					tib.InputContext = InputContext.InGame;
					break;
				//keyfilters
				case KeyBind.SetGalaxyFilterTo_All:
					tib.KeyboardKey = KeyCode.N;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
					tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetGalaxyDisplayModeTo_Normal:
					tib.KeyboardKey = KeyCode.N;
					tib.InputContext = InputContext.GalaxyView;
					break;
				// Each Shift+letter filter is paired with a plain-letter display mode in the same
				// context, for A, E, Q and N. With Shift held, only the filter survives the second
				// pass. Without Shift, only the display mode is pending.
				case KeyBind.SetGalaxyFilterTo_Allied:
					tib.KeyboardKey = KeyCode.A;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
					tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetGalaxyDisplayModeTo_AlliedShips:
					tib.KeyboardKey = KeyCode.A;
					tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetGalaxyDisplayModeTo_KnowledgeFound:
					tib.KeyboardKey = KeyCode.K;
					tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetGalaxyFilterTo_MyAndAllied:
					tib.KeyboardKey = KeyCode.E;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
					tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetGalaxyDisplayModeTo_MyAndAlliedShips:
					tib.KeyboardKey = KeyCode.E;
					tib.InputContext = InputContext.GalaxyView;
					break;
				// Shift+Comma here shares the Comma main key with the PlanetView
				// military-selection bindings below. The second pass drops plain-Comma bindings
				// whenever this one is pending.
				case KeyBind.SetGalaxyFilterTo_MobileMilitary:
					tib.KeyboardKey = KeyCode.Comma;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
					tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetGalaxyFilterTo_My:
					tib.KeyboardKey = KeyCode.Q;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
					tib.InputContext = InputContext.GalaxyView;
					break;
				case KeyBind.SetGalaxyDisplayModeTo_MyShips:
					tib.KeyboardKey = KeyCode.Q;
					tib.InputContext = InputContext.GalaxyView;
					break;
                case KeyBind.SetGalaxyDisplayModeTo_ResourcesUsed:
					tib.KeyboardKey = KeyCode.R;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_MetalUsed:
					tib.KeyboardKey = KeyCode.M;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_CrystalUsed:
					tib.KeyboardKey = KeyCode.C;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_MyScienceLabs:
					tib.KeyboardKey = KeyCode.S;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_ScoutsAndMissiles:
					tib.KeyboardKey = KeyCode.O;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_LastScouted:
					tib.KeyboardKey = KeyCode.L;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_Starships:
					tib.KeyboardKey = KeyCode.U;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_IncomingWaves:
					tib.KeyboardKey = KeyCode.I;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_HostileWormholes:
					tib.KeyboardKey = KeyCode.W;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_UnexploredWormholes:
					tib.KeyboardKey = KeyCode.X;
					tib.InputContext = InputContext.GalaxyView;
                    break;
				case KeyBind.SetGalaxyDisplayModeTo_AllConstructors:
					tib.KeyboardKey = KeyCode.D;
					tib.InputContext = InputContext.GalaxyView;
                    break;
                case KeyBind.SetGalaxyDisplayModeTo_HybridHives:
                    // A KeyboardKey of None means the keyboard passes never select this binding.
                    // It can still fire through the GUI alias list, or once a key has been
                    // assigned.
                    tib.KeyboardKey = KeyCode.None;
                    tib.InputContext = InputContext.GalaxyView;
                    break;
                case KeyBind.SetGalaxyDisplayModeTo_HybridFacilities:
                    tib.KeyboardKey = KeyCode.None;
                    tib.InputContext = InputContext.GalaxyView;
                    break;
				//planet actions
				case KeyBind.CenterOnFriendlyUnits:
					tib.KeyboardKey = KeyCode.H;
                    tib.InputContext = InputContext.PlanetView;
                    break;
				case KeyBind.SelectCommandStationOrMobileBuilder:
					tib.KeyboardKey = KeyCode.B;
                    tib.InputContext = InputContext.PlanetView;
                    break;
				case KeyBind.SelectScienceLab:
					tib.KeyboardKey = KeyCode.S;
                    tib.InputContext = InputContext.PlanetView;
                    break;
				case KeyBind.SelectSpaceDockOrOtherQueueBuilder:
					tib.KeyboardKey = KeyCode.D;
                    tib.InputContext = InputContext.PlanetView;
                    break;
				case KeyBind.SelectStarship:
					tib.KeyboardKey = KeyCode.U;
                    tib.InputContext = InputContext.PlanetView;
                    break;
				case KeyBind.SelectScout:
					tib.KeyboardKey = KeyCode.O;
                    tib.InputContext = InputContext.PlanetView;
                    break;
				case KeyBind.SelectEngineer:
					tib.KeyboardKey = KeyCode.Period;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.CenterOnWormhole:
					tib.KeyboardKey = KeyCode.Question;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.CenterOnCrystalDeposit:
					tib.KeyboardKey = KeyCode.C;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.CenterOnMetalDeposit:
					tib.KeyboardKey = KeyCode.M;
                    tib.InputContext = InputContext.PlanetView;
					break;
					
				//selection changing
				case KeyBind.SelectHalfOfSelection:
					// L halves the selection and Shift+L takes a third, both in WithSelection.
					// With Shift held, the second pass removes the plain-L binding.
					tib.KeyboardKey = KeyCode.L;
                    tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.SelectThirdOfSelection:
					tib.KeyboardKey = KeyCode.L;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
                    tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.ToggleLowPowerMode:
					tib.KeyboardKey = KeyCode.K;
                    tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.SelectNextIdleMilitaryUnit:
					// The Comma trio shares PlanetView. Trace for Ctrl+Shift+Comma: all three are
					// pending. The plain one is removed because the others have a first modifier.
					// The Ctrl and Shift ones both have a first modifier and no second one, so
					// both stay and fire.
					tib.KeyboardKey = KeyCode.Comma;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.SelectAllMilitaryUnits:
					tib.KeyboardKey = KeyCode.Comma;
					tib.KeyboardModifierKey1 = KeyCode.LeftControl;
                    tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.SelectAllIdleMilitaryUnits:
					tib.KeyboardKey = KeyCode.Comma;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
                    tib.InputContext = InputContext.PlanetView;
					break;

				//gameplay
				case KeyBind.Stop:
					// End stops the selection. It sits in WithSelection, so it does nothing unless
					// that context flag is on.
					tib.KeyboardKey = KeyCode.End;
                    tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.ShowUnitGuidesInsteadOfPlanetarySummary:
					// F1 and LeftShift swap between unit guides and the planetary summary in
					// PlanetView. The second uses a modifier key as its main key.
					tib.KeyboardKey = KeyCode.F1;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.ShowPlanetarySummaryInsteadOfUnitGuides:
					tib.KeyboardKey = KeyCode.LeftShift;
					tib.InputContext = InputContext.PlanetView;
					break;
				case KeyBind.Scrap:
					// Delete and Backspace are separate KeyBinds for scrapping the selection.
					tib.KeyboardKey = KeyCode.Delete;
                    tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.AliasScrap:
					tib.KeyboardKey = KeyCode.Backspace;
                    tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.DebugOnlyExportUnitRelativeChart:
					// These debug binds need Shift and Ctrl together. Their descriptions read in
					// the form "LeftShift + LeftControl + F5", because modifiers come first in the
					// text.
					tib.KeyboardKey = KeyCode.F5;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
					tib.KeyboardModifierKey2 = KeyCode.LeftControl;
					tib.InputContext = InputContext.AnyTime;
					break;
				case KeyBind.DebugOnlyFreezeGameLoop:
					tib.KeyboardKey = KeyCode.F7;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
					tib.KeyboardModifierKey2 = KeyCode.LeftControl;
					tib.InputContext = InputContext.AnyTime;
					break;
				case KeyBind.DebugOnlyExportExcelSecondaries:
					tib.KeyboardKey = KeyCode.F8;
					tib.KeyboardModifierKey1 = KeyCode.LeftShift;
					tib.KeyboardModifierKey2 = KeyCode.LeftControl;
					tib.InputContext = InputContext.AnyTime;
					break;
				// The assign binding and its alias use LeftControl and RightControl. With the
				// default side-merging in CheckInputForKey, holding either Ctrl key makes both
				// pending.
				case KeyBind.AssignToControlGroup_UKB1:
					tib.KeyboardKey = KeyCode.LeftControl;
					tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.AliasAssignToControlGroup:
					tib.KeyboardKey = KeyCode.RightControl;
					tib.InputContext = InputContext.WithSelection;
					break;
				// Shift, Alt and X change how a control-group assignment or selection behaves.
				// They are plain held keys, so they are logged every frame they are down.
				case KeyBind.MakeControlGroupAssignmentAdditive:
					tib.KeyboardKey = KeyCode.LeftShift;
					tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.RemoveFromControlGroup:
					tib.KeyboardKey = KeyCode.LeftAlt;
                    tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.MakeControlGroupAssignmentExclusive:
					// X is shared by the exclusive-assignment, omitted-units and attack-move
					// modifiers. The last two are both in InGame, so holding X logs both.
					tib.KeyboardKey = KeyCode.X;
					tib.InputContext = InputContext.WithSelection;
					break;
				case KeyBind.MakeControlGroupSelectionSubtractive:
					tib.KeyboardKey = KeyCode.LeftAlt;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.MakeControlGroupSelectionAdditive:
					tib.KeyboardKey = KeyCode.LeftShift;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.MakeControlGroupSelectionUseOmittedUnitsInstead:
					tib.KeyboardKey = KeyCode.X;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.GroupMoveModifier:
					tib.KeyboardKey = KeyCode.G;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FormationMoveModifier:
					tib.KeyboardKey = KeyCode.J;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.FreeRoamingDefenderMoveModifier:
					tib.KeyboardKey = KeyCode.V;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.AttackMove_Modifier:
					tib.KeyboardKey = KeyCode.X;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.WaypointMoveModifier:
					tib.KeyboardKey = KeyCode.LeftShift;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.OpenMovementMenuModifier:
					tib.KeyboardKey = KeyCode.LeftAlt;
					tib.InputContext = InputContext.InGame;
					break;
				// Trace for Alt+A: ShowEnergyDisplay and ShowAllSelectionCircles share A and
				// InGame. The second pass drops ShowAllSelectionCircles. The InGame LeftAlt
				// bindings have a different main key, so they are not compared and still fire
				// alongside.
				case KeyBind.ShowAllSelectionCircles:
					tib.KeyboardKey = KeyCode.A;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ShowEnergyDisplay:
					tib.KeyboardKey = KeyCode.A;
					tib.KeyboardModifierKey1 = KeyCode.LeftAlt;
					tib.InputContext = InputContext.InGame;
					break;
				case KeyBind.ShowShipTargetingInfoDisplay:
					tib.KeyboardKey = KeyCode.I;
					tib.InputContext = InputContext.InGame;
					break;
				// Ctrl+Alt+S outranks the plain-S selection and display-mode binds in the second
				// pass whenever all of them are pending.
				case KeyBind.OpenInGameStatsWindow:
					tib.InputContext = InputContext.InGame;
					tib.KeyboardKey = KeyCode.S;
					tib.KeyboardModifierKey1 = KeyCode.LeftControl;
					tib.KeyboardModifierKey2 = KeyCode.LeftAlt;
					break;
					
					
				// The unload menu reuses Alt, Shift and Ctrl under its own context. The
				// relationship table decides whether these suppress same-key bindings from other
				// active contexts.
				case KeyBind.SpecialUnload_MakeUnload_All:
					tib.InputContext = InputContext.ContextMenu_SpecialUnload;
					tib.KeyboardKey = KeyCode.LeftAlt;
					break;
				case KeyBind.SpecialUnload_MakeUnload_10:
					tib.InputContext = InputContext.ContextMenu_SpecialUnload;
					tib.KeyboardKey = KeyCode.LeftShift;
					break;
				case KeyBind.SpecialUnload_MakeUnload_50:
					tib.InputContext = InputContext.ContextMenu_SpecialUnload;
					tib.KeyboardKey = KeyCode.LeftControl;
					break;
				// Cancel has no default key and can be reached only through a GUI alias or after a
				// reassignment.
				case KeyBind.SpecialUnload_CancelUnload:
					tib.InputContext = InputContext.ContextMenu_SpecialUnload;
					tib.KeyboardKey = KeyCode.None;
					break;
				case KeyBind.UnloadAll:
					tib.InputContext = InputContext.WithSelection;
					tib.KeyboardKey = KeyCode.None;
					break;
				// Ctrl+U shares the U main key with the PlanetView starship selection and the
				// GalaxyView starship display mode. The second pass drops those when Ctrl is held
				// and this one is pending.
				case KeyBind.OpenSpecialUnload:
					tib.InputContext = InputContext.WithSelection;
					tib.KeyboardKey = KeyCode.U;
					tib.KeyboardModifierKey1 = KeyCode.LeftControl;
					break;
				// Trace for Ctrl+Space with InGame active: CloseContextMenu and
				// ReverseEngineDamageFilter are both pending. The second pass drops the latter, as
				// it does CenterOnSelection_UKB1 if that is pending, because they lack a first
				// modifier.
				case KeyBind.CloseContextMenu:
					tib.InputContext = InputContext.InGame;
					tib.KeyboardKey = KeyCode.Space;
					tib.KeyboardModifierKey1 = KeyCode.LeftControl;
					break;
				case KeyBind.MakeMiddleMouseScrollingUseMiniMapScale:
					tib.InputContext = InputContext.PlanetView;
					tib.KeyboardKey = KeyCode.LeftShift;
					break;
				case KeyBind.ToggleMinimap:
					tib.InputContext = InputContext.InGame;
					tib.KeyboardKey = KeyCode.T;
					break;
				case KeyBind.OpenDefaultContextMenuWhenHeldWithRightClick:
					tib.InputContext = InputContext.InGame;
					tib.KeyboardKey = KeyCode.LeftAlt;
					break;
				case KeyBind.OpenDefaultContextMenu:
					tib.InputContext = InputContext.InGame;
					tib.KeyboardKey = KeyCode.None;
					break;
				case KeyBind.OpenMoveContextMenu:
					tib.InputContext = InputContext.WithSelection;
					tib.KeyboardKey = KeyCode.None;
					break;
				case KeyBind.SetAutoExplore:
					tib.InputContext = InputContext.WithSelection;
					tib.KeyboardKey = KeyCode.None;
					break;
				case KeyBind.SetAutoGatherKnowledge:
					tib.InputContext = InputContext.WithSelection;
					tib.KeyboardKey = KeyCode.None;
					break;
				// The top-level selection menu uses digits under its own context. Those digits
				// overlap the InGame control-group keys, so the relationship lookup decides which
				// of them survive.
				case KeyBind.SelectionContextMenuTop_OpenMoveContextMenu:
					tib.InputContext = InputContext.ContextMenu_Selection_TopLevel;
					tib.KeyboardKey = KeyCode.Alpha1;
					break;
				case KeyBind.SelectionContextMenuTop_Stop:
					tib.InputContext = InputContext.ContextMenu_Selection_TopLevel;
					tib.KeyboardKey = KeyCode.Alpha5;
					// Bindings marked with TriesToAutoCloseContextMenu get that flag here and keep
					// it; nothing else in this class sets it.
					tib.TriesToAutoCloseContextMenu = true;
					break;
				case KeyBind.SelectionContextMenuTop_OpenReferenceForShip:
					tib.InputContext = InputContext.ContextMenu_Selection_TopLevel;
					tib.KeyboardKey = KeyCode.None;
					tib.TriesToAutoCloseContextMenu = true;
					break;
				case KeyBind.SelectionContextMenuTop_OpenReferenceForTarget:
					tib.InputContext = InputContext.ContextMenu_Selection_TopLevel;
					tib.KeyboardKey = KeyCode.None;
					tib.TriesToAutoCloseContextMenu = true;
					break;
				case KeyBind.SelectionContextMenuTop_SetAutoExplore:
					tib.InputContext = InputContext.ContextMenu_Selection_TopLevel;
					tib.KeyboardKey = KeyCode.Alpha6;
					tib.TriesToAutoCloseContextMenu = true;
					break;
				case KeyBind.SelectionContextMenuTop_SetAutoGatherKnowledge:
					tib.InputContext = InputContext.ContextMenu_Selection_TopLevel;
					tib.KeyboardKey = KeyCode.Alpha7;
					tib.TriesToAutoCloseContextMenu = true;
					break;
				// Shift in InGame is also the main key of several other InGame bindings, and all
				// of them are logged together while it is held.
				case KeyBind.SuppressContextMenuAutoClose:
					tib.InputContext = InputContext.InGame;
					tib.KeyboardKey = KeyCode.LeftShift;
					break;
				// The move menu maps Alpha1 to Alpha8 in order. Only Execute carries the
				// auto-close flag.
				case KeyBind.ContextMenu_Move_SetDestination:
					tib.InputContext = InputContext.ContextMenu_SpecialMove;
					tib.KeyboardKey = KeyCode.Alpha1;
					break;
				case KeyBind.ContextMenu_Move_ToggleGroupMove:
					tib.InputContext = InputContext.ContextMenu_SpecialMove;
					tib.KeyboardKey = KeyCode.Alpha2;
					break;
				case KeyBind.ContextMenu_Move_ToggleFormationMove:
					tib.InputContext = InputContext.ContextMenu_SpecialMove;
					tib.KeyboardKey = KeyCode.Alpha3;
					break;
				case KeyBind.ContextMenu_Move_ToggleMoveStance:
					tib.InputContext = InputContext.ContextMenu_SpecialMove;
					tib.KeyboardKey = KeyCode.Alpha4;
					break;
				case KeyBind.ContextMenu_Move_ToggleQueuedMove:
					tib.InputContext = InputContext.ContextMenu_SpecialMove;
					tib.KeyboardKey = KeyCode.Alpha5;
					break;
				case KeyBind.ContextMenu_Move_Execute:
					tib.InputContext = InputContext.ContextMenu_SpecialMove;
					tib.KeyboardKey = KeyCode.Alpha6;
					tib.TriesToAutoCloseContextMenu = true;
					break;
				case KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute:
					tib.InputContext = InputContext.ContextMenu_SpecialMove;
					tib.KeyboardKey = KeyCode.Alpha7;
					break;
				case KeyBind.ContextMenu_Move_ToggleRememberModes:
					tib.InputContext = InputContext.ContextMenu_SpecialMove;
					tib.KeyboardKey = KeyCode.Alpha8;
					break;
					
				// Slash in AnyTime lacks the textbox flag, so the tooltip key stays quiet while a
				// textbox window is open.
				case KeyBind.ShowContextualHelpTooltip:
					tib.InputContext = InputContext.AnyTime;
					tib.KeyboardKey = KeyCode.Slash;
					break;

				// Y and N answer popups through normal resolution, unlike Return and Escape, which
				// the popup branch handles. N is also bound in InGame and GalaxyView.
				case KeyBind.AnswerConfirmPopupAffirmative:
					tib.InputContext = InputContext.AnyTime;
					tib.KeyboardKey = KeyCode.Y;
					break;
				case KeyBind.AnswerConfirmPopupNegative:
					tib.InputContext = InputContext.AnyTime;
					tib.KeyboardKey = KeyCode.N;
					break;
            }


            // Groups bindings by the context set above. Changing a binding's context later does
            // not update this index.
            List<InputKeyBinding> list;
            if (!ib.BindingsByContext.TryGetValue(tib.InputContext, out list)) {
                list = new List<InputKeyBinding>();
                ib.BindingsByContext.Add(tib.InputContext, list);
            }

                        
            // Each list keeps KeyBind enum order, because bindings are appended as the loop
            // reaches them.
            list.Add(tib);
        }
        // Every KeyBind in the range now has exactly one binding, in both Bindings and
        // BindingsByContext.
        return ib;
    }

    /// <summary>
    /// Overwrites all five key slots at once, so a slot the caller passes as None is cleared.
    /// Context and flags are left unchanged. A binding created here for a missing bind is not added
    /// to BindingsByContext.
    /// </summary>
    public void ReassignBinding( KeyBind BindToReassign, KeyCode KeyboardKey, KeyCode KeyboardModifierKey1, KeyCode KeyboardModifierKey2, KeyCode MouseKey, KeyCode JoystickKey ) {
        if ( !this.Bindings.ContainsKey( BindToReassign ) ) {//shouldn't happen, but just in case
            InputKeyBinding addedBinding = new InputKeyBinding( BindToReassign );
            this.Bindings[BindToReassign] = addedBinding;
        }

        // Keys are stored as given, without checking which list they come from. A mouse code
        // passed as KeyboardKey, for example, is kept and tested with Input.GetKey in the keyboard
        // pass.
        this.Bindings[BindToReassign].KeyboardKey = KeyboardKey;
        this.Bindings[BindToReassign].KeyboardModifierKey1 = KeyboardModifierKey1;
        this.Bindings[BindToReassign].KeyboardModifierKey2 = KeyboardModifierKey2;
        this.Bindings[BindToReassign].MouseKey = MouseKey;
        this.Bindings[BindToReassign].JoystickKey = JoystickKey;
    }

    /// <summary>
    /// Runs once per frame. It clears the logged key downs first, then either resolves bindings or,
    /// while CurrentMapping is set, captures one key for remapping.
    /// </summary>
    public void CheckKeys() {
        //clear logged key downs
        Game.Instance.ClearKeyDowns();

        //allow for immediate checking of popups if not yet inited
        if ( !ZenmevelGUIManager.Instance.ShouldRenderAnyGUI && Input.anyKeyDown ) {
            // On the first frame any key goes down before GUI rendering is enabled, rendering is
            // switched on and the key press is consumed without firing any binding.
            ZenmevelGUIManager.Instance.ShouldRenderAnyGUI = true;
            return;
        }

        //allow Enter and Escape to work in the confirm popups
        if ( ChatPopup.Instance.ShouldBeDrawnNextGUIFrame ||
             TextboxInputPopup.Instance.ShouldBeDrawnNextGUIFrame ||
             ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame ||
             ( InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame && InGameStatsWindow.Instance.CurrentTab == InGameStatsWindow.StatsWindowTab.Chat ) ) {
            // Enter and Escape go to the first open popup in the order confirm, chat, textbox,
            // stats chat. The early return keeps them from also firing bindings such as
            // OpenChatPopup or ShowInGameMenu.
            if ( Input.GetKeyDown( KeyCode.Return ) ) {
                // Marks Return in Game.Instance.ActiveKeyboardKeyCodes, as the firing pass does
                // for keys it handles, before the popup acts on it.
                Game.Instance.ActiveKeyboardKeyCodes[(int)KeyCode.Return] = true;
                if ( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame )
                  ConfirmPopup.Instance.HandleConfirmClick();
                else if ( ChatPopup.Instance.ShouldBeDrawnNextGUIFrame )
                    ChatPopup.Instance.ChatPopup_Send();
                else if ( TextboxInputPopup.Instance.ShouldBeDrawnNextGUIFrame )
                    TextboxInputPopup.Instance.TextboxInputPopup_OK();
                else if ( InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame && InGameStatsWindow.Instance.CurrentTab == InGameStatsWindow.StatsWindowTab.Chat )
                    InGameStatsWindow.Instance.SendChat();
                return;
            } else if ( Input.GetKeyDown( KeyCode.Escape ) ) {
                Game.Instance.ActiveKeyboardKeyCodes[ (int) KeyCode.Escape ] = true;
                if ( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame )
                    ConfirmPopup.Instance.HandleCancelClick();
                else if ( ChatPopup.Instance.ShouldBeDrawnNextGUIFrame )
                    ChatPopup.Instance.ChatPopup_Cancel();
                else if ( TextboxInputPopup.Instance.ShouldBeDrawnNextGUIFrame )
                    TextboxInputPopup.Instance.TextboxInputPopup_Cancel();
                // Escape with only the stats chat tab open is marked active and consumed without a
                // cancel call.
                return;
            }
        }


        // Read once and used for every binding below. It has no effect on key capture, which
        // ignores textbox state.
        bool isTextboxActive = ZenmevelGUIManager.Instance.GetHasOpenTextboxWindow();


        // CurrentMapping decides the mode for the whole frame: either resolve and fire bindings,
        // or capture one key.
        if ( this.CurrentMapping == null ) {
            // OnAnyKeyDown runs on every press frame, before resolution and whatever the textbox
            // state or contexts are.
            if ( Input.anyKeyDown)
                Game.Instance.OnAnyKeyDown();
            //in this case, we're just confirming the state of us having changed
            if ( Input.anyKey || Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Count > 0 ) {
                // Resolution runs only while some key is held or GUI alias binds are queued. On a
                // frame with neither, nothing is logged or fired.
                CheckKeys_keyboardBindingsToFire.Clear();
                CheckKeys_keyBindsSuppressedByOverridingContextBindingThisCall.Clear();

                // Every binding is examined on each active frame. The textbox and context checks
                // come before any key is tested.
                foreach ( KeyValuePair<KeyBind, InputBindings.InputKeyBinding> kvp in this.Bindings ) {
                    KeyBind keyBind = kvp.Key;
                    InputKeyBinding binding = kvp.Value;
                    // While a textbox window is open, only bindings flagged
                    // HappensEvenWhenTextboxVisible (Debug and TakeScreenshot by default) are
                    // considered. This keeps typing from triggering game actions.
                    if ( isTextboxActive && !binding.HappensEvenWhenTextboxVisible )
                        continue;
                    // ActiveInputContexts is indexed by the context's enum value and is set
                    // elsewhere. A binding whose context is inactive is skipped entirely,
                    // including its mouse and joystick keys.
                    if (!InputBindings.ActiveInputContexts[(int)binding.InputContext])
                        continue;
                    
                    // Each modifier, when set, must also be held. CheckInputForKey can accept the
                    // left or right variant of Shift, Ctrl or Alt.
                    if ( binding.KeyboardKey != KeyCode.None && CheckInputForKey( binding.KeyboardKey ) ) {
                        // The main key is held at this point. Modifiers are tested only for being
                        // held, so extra held keys never block a binding: Shift+N still makes
                        // plain-N bindings pending, and the second pass drops them.
                        // CheckInputForKey has already marked the main key, even if a modifier
                        // check now rejects the binding.
                        if ( binding.KeyboardModifierKey1 != KeyCode.None && !CheckInputForKey( binding.KeyboardModifierKey1 ) )
                            continue;
                        if ( binding.KeyboardModifierKey2 != KeyCode.None && !CheckInputForKey( binding.KeyboardModifierKey2 ) )
                            continue;

                        //check context
                        bool hasWarnedAboutThisEarlierKeyboardCheck = false;
                        // Only an OverridedBy result sets this, and it alone keeps the current
                        // binding out of the pending list.
                        bool hasBeenSuppressedByAHigherContext = false;
                        // Walks the pending list backwards so RemoveAt(i) on an overridden entry
                        // does not shift the entries still to be visited. Only bindings whose main
                        // key or modifiers overlap this one are compared; unrelated keys never
                        // suppress each other.
                        for ( int i = CheckKeys_keyboardBindingsToFire.Count - 1; i >= 0; i-- ) {//count down since we're modifying the list itself
                            // Entries are KeyValuePairs taken from Bindings, so Value is the same
                            // object the dictionary holds.
                            InputKeyBinding existingFiredBind = CheckKeys_keyboardBindingsToFire[i].Value;
                            if ( existingFiredBind == null ) continue;//this shouldn't happen, but just in case
                            //only do advanced context checks if the keys are the same or overlapping
                            hasWarnedAboutThisEarlierKeyboardCheck = ( binding.KeyboardKey == existingFiredBind.KeyboardKey || binding.KeyboardKey == existingFiredBind.KeyboardModifierKey1 || binding.KeyboardKey == existingFiredBind.KeyboardModifierKey2
                                || existingFiredBind.KeyboardKey == binding.KeyboardKey || existingFiredBind.KeyboardKey == binding.KeyboardModifierKey1 || existingFiredBind.KeyboardKey == binding.KeyboardModifierKey2 );
                            // Only overlapping pairs are compared. For example, a LeftControl
                            // binding overlaps CloseContextMenu because its main key equals that
                            // binding's first modifier.
                            if ( hasWarnedAboutThisEarlierKeyboardCheck ) {
                                // The relationship is read with this binding as the subject, so
                                // Overrides means this binding's context beats the earlier one and
                                // OverridedBy means the earlier one beats it. Context pairs that
                                // return None both stay pending.
                                switch ( InputBindings.GetInputContextRelationship( binding.InputContext, existingFiredBind.InputContext ) ) {
                                    // This continue applies to the enclosing for loop, so the scan
                                    // moves on to the next older pending entry and both bindings
                                    // stay.
                                    case InputContextRelationship.None:
                                        continue;
                                    case InputContextRelationship.OverridedBy:
                                        // The current binding loses. The break leaves the switch,
                                        // and the check after it ends the scan.
                                        hasBeenSuppressedByAHigherContext = true;
                                        break;
                                    case InputContextRelationship.Overrides:
                                        // Removing index i is safe because the scan runs
                                        // downwards; only entries already visited shift.
                                        CheckKeys_keyboardBindingsToFire.RemoveAt( i );
                                        // Once an overriding binding is found, the scan stops and
                                        // this binding is never added, even if later entries would
                                        // have been removed by it.
                                        CheckKeys_keyBindsSuppressedByOverridingContextBindingThisCall.Add( existingFiredBind.Bind );//track suppressions to make sure that even if they are caught by something else, we don't end up with incorrect end state warnings in the log
                                        // This break leaves only the switch.
                                        // hasBeenSuppressedByAHigherContext stays false, so the
                                        // scan goes on to lower indices and the current binding is
                                        // still added after the loop.
                                        break;
                                }
                                // Stops at the first binding whose context beats this one, since
                                // one such result is enough to drop it.
                                if ( hasBeenSuppressedByAHigherContext )
                                    break;
                            }
                        }

                        // A suppressed binding is skipped for the keyboard key only. Its joystick
                        // and mouse checks below still run.
                        if ( hasBeenSuppressedByAHigherContext )
                            continue;
                            
                        // Now pending. Bindings visited later in this pass are compared against
                        // it.
                        CheckKeys_keyboardBindingsToFire.Add( kvp );
                    }
                    
                    // Joystick and mouse keys skip context overriding and the modifier-priority
                    // passes. They log and fire immediately, independently of the keyboard key.
                    if ( binding.JoystickKey != KeyCode.None && Input.GetKey( binding.JoystickKey ) ) {
                        // A joystick key fires OnKeyDownFirst on its press frame and LogKeyDown on
                        // every held frame. A binding's joystick key, mouse key and keyboard pass
                        // can each log it, so it may be logged more than once per frame.
                        if ( Input.GetKeyDown( binding.JoystickKey ) )
                            Game.Instance.OnKeyDownFirst( keyBind );
                        Game.Instance.LogKeyDown( keyBind );
                    }
                    
                    if ( binding.MouseKey != KeyCode.None && Input.GetKey( binding.MouseKey ) ) {
                        // The mouse key follows the same rule as the joystick key: no modifiers,
                        // no context overriding, and first-press detection through GetKeyDown.
                        if ( Input.GetKeyDown( binding.MouseKey ) )
                            Game.Instance.OnKeyDownFirst( keyBind );
                        Game.Instance.LogKeyDown( keyBind );
                    }


                }


                // Second pass: among pending bindings that share the same main key, one with no
                // first (or second) modifier is dropped when another has one. For example, with
                // Shift held and N pressed in galaxy view, SetGalaxyFilterTo_All (Shift+N) stays
                // and SetGalaxyDisplayModeTo_Normal (plain N) is removed.
                InputKeyBinding bindingToCheck;
                // Reset for each binding. It turns true at the first pending entry that outranks
                // this one.
                bool foundHigher;
                // Count is read again on each iteration, because entries are removed as the loop
                // goes.
                for ( int i = 0; i < CheckKeys_keyboardBindingsToFire.Count; i++ ) {
                    KeyValuePair<KeyBind, InputBindings.InputKeyBinding> kvp = CheckKeys_keyboardBindingsToFire[i];
                    KeyBind keyBind = kvp.Key;
                    InputKeyBinding binding = kvp.Value;
                    if ( binding == null ) continue;

                    foundHigher = false;
                    // The inner foreach only reads the list. RemoveAt runs after it finishes, so
                    // the enumerator is never invalidated.
                    foreach ( KeyValuePair<KeyBind, InputKeyBinding> kvp2 in CheckKeys_keyboardBindingsToFire ) {
                        bindingToCheck = kvp2.Value;
                        if ( bindingToCheck == null ) continue;
                    
                        // A binding compared with itself never counts as higher, because its own
                        // modifier slots match.
                        if ( bindingToCheck.KeyboardKey == binding.KeyboardKey ) {
                           // Held modifiers are not checked again here, because every entry had
                           // its modifiers held when the first pass added it. Bindings that both
                           // have a first modifier, such as Ctrl+Comma and Shift+Comma, do not
                           // outrank each other.
                           if ( bindingToCheck.KeyboardModifierKey1 != KeyCode.None && binding.KeyboardModifierKey1 == KeyCode.None ) {
                                foundHigher = true;
                                break;
                            }

                            // The second slot ranks the same way. A Shift+F5 binding would be
                            // dropped while a pending Shift+Ctrl+F5 binding exists, because that
                            // one has a second modifier and Shift+F5 has none.
                            if ( bindingToCheck.KeyboardModifierKey2 != KeyCode.None && binding.KeyboardModifierKey2 == KeyCode.None ) {
                                foundHigher = true;
                                break;
                            }
                        }
                    }

                    // Removed bindings are neither logged nor fired this frame.
                    if ( foundHigher ) {
                        CheckKeys_keyboardBindingsToFire.RemoveAt( i );
                        // Steps the index back after RemoveAt so the entry that moved into slot i
                        // is still checked.
                        i--;
                    } else {
                        // LogKeyDown records every binding that survives while its key is held.
                        // The next loop raises OnKeyDownFirst only on the frame the main key goes
                        // down.
                        Game.Instance.LogKeyDown( keyBind );
                    }
                }

                //the keyboard keybinds only fire once the ones with fewer modifiers have been weeded out above
                for ( int i = 0; i < CheckKeys_keyboardBindingsToFire.Count; i++ ) {
                    // Only entries that survived both passes remain in the list.
                    KeyValuePair<KeyBind, InputKeyBinding> kvp = CheckKeys_keyboardBindingsToFire[i];
                    KeyBind keyBind = kvp.Key;
                    InputBindings.InputKeyBinding binding = kvp.Value;
                    if ( binding == null || binding.KeyboardKey == KeyCode.None )
                        continue;

                    // GetKeyDown here means a held combination fires its first-press event once,
                    // on the frame the main key goes down. Pressing the modifier after the main
                    // key does not fire it.
                    if ( Input.GetKeyDown( binding.KeyboardKey ) ) {
                        // Marks the main key in Game.Instance.ActiveKeyboardKeyCodes, the same
                        // array CheckInputForKey writes for held keys.
                        Game.Instance.ActiveKeyboardKeyCodes[(int)binding.KeyboardKey] = true;
                        // Fires once per press. Holding the key afterwards only produces the
                        // LogKeyDown calls from the second pass.
                        Game.Instance.OnKeyDownFirst( keyBind );
                    }
                }

                // GUI-triggered binds fire here, after keyboard resolution, and the list is
                // cleared so each one fires exactly once.
                foreach ( KeyBind keyBind in Game.Instance.KeyBindsActivatedByGUIAliasLastFrame ) {
                    // GUI-triggered binds skip the textbox, context and modifier checks entirely.
                    Game.Instance.OnKeyDownFirst( keyBind );
                }
                Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Clear();//no more double firing
            }
        } else {
            //in this case, we're in the process of mapping a key, and should just be seeing what key is pressed.
            //because those GetKey functions have some fancy caching stuff, they don't update fast enough to get the result correct when only anyKeyDown is checked. so we check that,
            //and then as soon as we think we have a result, we check each option in order
            if ( Input.anyKeyDown ) {
                // Capture starts only on a frame where some key goes down. The GUI alias list is
                // not drained and OnAnyKeyDown is not called during capture.
                switch ( this.CurrentMappingType ) {
                    case KeyBindMappingType.Keyboard:
                    case KeyBindMappingType.KeyboardModifier1:
                    case KeyBindMappingType.KeyboardModifier2:
                        // Keyboard capture scans every KeyCode below Mouse0 in enum order and
                        // takes the first one pressed this frame, so the lowest code wins when
                        // several go down together. Any key can be captured, not only those listed
                        // in KeyboardKeys.
                        for ( KeyCode kc = KeyCode.None; kc < KeyCode.Mouse0; kc++ ) {
                            // GetKeyDown rather than GetKey, so a key already held when capture
                            // began is not taken.
                            if ( Input.GetKeyDown( kc ) ) {
                                // The captured keyboard key is marked in ActiveKeyboardKeyCodes,
                                // the same way a fired binding's key is.
                                Game.Instance.ActiveKeyboardKeyCodes[(int) kc] = true;
                                switch ( this.CurrentMappingType ) {
                                    case KeyBindMappingType.Keyboard:
                                        this.CurrentMapping.KeyboardKey = kc;
                                        break;
                                    case KeyBindMappingType.KeyboardModifier1:
                                        this.CurrentMapping.KeyboardModifierKey1 = kc;
                                        break;
                                    case KeyBindMappingType.KeyboardModifier2:
                                        this.CurrentMapping.KeyboardModifierKey2 = kc;
                                        break;
                                }
                                // Returning right after capture keeps the captured key from also
                                // triggering bindings this frame. CurrentMapping remains set, so
                                // clearing it is left to the caller.
                                return;
                            }
                        }
                        // No keyboard code went down this frame, for example after a mouse click
                        // while waiting for a keyboard key, so capture keeps waiting.
                        break;
                    case KeyBindMappingType.Mouse:
                        // Scans the codes from Mouse0 up to, but not including, JoystickButton0,
                        // and takes the lowest one pressed.
                        for ( KeyCode kc = KeyCode.Mouse0; kc < KeyCode.JoystickButton0; kc++ ) {
                            if ( Input.GetKeyDown( kc ) ) {
                                this.CurrentMapping.MouseKey = kc;
                                // Mouse capture returns without marking ActiveKeyboardKeyCodes,
                                // unlike keyboard capture.
                                return;
                            }
                        }
                        break;
                    case KeyBindMappingType.Joystick:
                        // Joystick capture covers JoystickButton0 through Joystick3Button19
                        // inclusive, the same range as JoystickKeys.
                        for ( KeyCode kc = KeyCode.JoystickButton0; kc <= KeyCode.Joystick3Button19; kc++ ) {
                            if ( Input.GetKeyDown( kc ) ) {
                                // The captured code overwrites the joystick slot. The binding's
                                // other slots keep their keys.
                                this.CurrentMapping.JoystickKey = kc;
                                return;
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Returns whether the key is held and marks it in ActiveKeyboardKeyCodes when it is. Unless
    /// TreatLeftAndRightModifiersAsSeparateKeys is set, Shift, Ctrl and Alt also accept the other
    /// side's key, so a default LeftControl binding fires on RightControl. The mark goes on the key
    /// actually held.
    /// </summary>
    private bool CheckInputForKey( KeyCode KeyCode ) {
        // GetKey is true on every frame the key is held, not just the press frame. The firing pass
        // applies GetKeyDown itself.
        bool result = Input.GetKey( KeyCode );
        if ( result ) {
            // The key is marked even if the caller later rejects the binding, for instance when
            // its modifier is not held.
            Game.Instance.ActiveKeyboardKeyCodes[(int)KeyCode] = true;
            return true;
        }
        
        // With this setting on, only the exact key requested counts.
        if ( Game.Instance.GameSettings.TreatLeftAndRightModifiersAsSeparateKeys )
            return false;

        //check to see if the antagonistic key is being hit. if so, count it as this one, lol
        KeyCode antagonist = KeyCode.None;
        // Trace: LeftShift is asked for and only RightShift is held. GetKey(LeftShift) is false
        // and the setting is off, so antagonist becomes RightShift. GetKey(RightShift) is true,
        // ActiveKeyboardKeyCodes is marked at RightShift, and the method returns true.
        switch ( KeyCode ) {
            case KeyCode.LeftShift:
                antagonist = KeyCode.RightShift;
                break;
            case KeyCode.RightShift:
                antagonist = KeyCode.LeftShift;
                break;
            case KeyCode.LeftControl:
                antagonist = KeyCode.RightControl;
                break;
            case KeyCode.RightControl:
                antagonist = KeyCode.LeftControl;
                break;
            case KeyCode.LeftAlt:
                antagonist = KeyCode.RightAlt;
                break;
            case KeyCode.RightAlt:
                antagonist = KeyCode.LeftAlt;
                break;
        }
        // Non-modifier keys have no opposite side, so a key that is not held returns false here.
        if ( antagonist == KeyCode.None )
            return false;//just in case we send a non-modifier key here, don't go checking for this nonsense
        // Only the opposite-side key is tried; it is marked only when it is actually held.
        result = Input.GetKey( antagonist );
        if ( result ) {
            Game.Instance.ActiveKeyboardKeyCodes[(int)antagonist] = true;
        }
        return result;
    }

    /// <summary>
    /// Returns the enum name from ToString, such as LeftShift or Alpha1. Every binding description
    /// is built from these names.
    /// </summary>
    public static string GetKeyCodeText( KeyCode keyCode ) {
        return keyCode.ToString();
    }

    /// <summary>
    /// One KeyBind's keys, its context and two flags. The keyboard key fires only while both
    /// modifiers are held, and the joystick and mouse keys fire on their own.
    /// </summary>
    public class InputKeyBinding {
        /// <summary>
        /// Fixed at construction, so a binding always stays attached to the same KeyBind.
        /// ReassignBinding changes its keys, never this.
        /// </summary>
        public readonly KeyBind Bind;
        /// <summary>
        /// None means no keyboard trigger, and both keyboard passes then leave the binding alone.
        /// </summary>
        public KeyCode KeyboardKey;
        /// <summary>
        /// Optional keys that must be held, with a None slot ignored. The second pass ranks a
        /// binding with a set slot above one with the same main key and an empty slot.
        /// </summary>
        public KeyCode KeyboardModifierKey1;
        public KeyCode KeyboardModifierKey2;
        /// <summary>
        /// Independent triggers, checked with GetKey and GetKeyDown, with no modifiers and no
        /// context overriding.
        /// </summary>
        public KeyCode JoystickKey;
        public KeyCode MouseKey;
        /// <summary>
        /// Both the active-context filter and the first-pass relationship check read this value.
        /// </summary>
        public InputContext InputContext;
        public bool TriesToAutoCloseContextMenu;
        /// <summary>
        /// Checked before any key is tested, so it also lets mouse and joystick triggers through
        /// while typing.
        /// </summary>
        public bool HappensEvenWhenTextboxVisible;
        public InputKeyBinding( KeyBind Bind ) {
            this.Bind = Bind;
        }
        /// <summary>
        /// Output order is modifier 1, modifier 2, keyboard key, joystick key, mouse key, joined by
        /// " + ", for example "LeftShift + LeftControl + F5". A binding with every slot None yields
        /// an empty string.
        /// </summary>
        public string GetHumanReadableDescription() {
            // Trace for ShowEnergyDisplay: the first modifier LeftAlt gives "LeftAlt", then the
            // keyboard key A appends " + A", so the result is "LeftAlt + A".
            string result = string.Empty;
            if ( this.KeyboardModifierKey1 != KeyCode.None )
                result += InputBindings.GetKeyCodeText( this.KeyboardModifierKey1 );
            if ( this.KeyboardModifierKey2 != KeyCode.None ) {
                // The separator is added only after some text exists, so a binding with a single
                // key never starts with " + ".
                if ( result.Length > 0 )
                    result += " + ";
                result += InputBindings.GetKeyCodeText( this.KeyboardModifierKey2 );
            }
            if ( this.KeyboardKey != KeyCode.None ){
                if ( result.Length > 0 )
                    result += " + ";
                result += InputBindings.GetKeyCodeText( this.KeyboardKey );
            }
            if ( this.JoystickKey != KeyCode.None ) {
                if ( result.Length > 0 )
                    result += " + ";
                result += InputBindings.GetKeyCodeText( this.JoystickKey );
            }
            if ( this.MouseKey != KeyCode.None ) {
                if ( result.Length > 0 )
                    result += " + ";
                result += InputBindings.GetKeyCodeText( this.MouseKey );
            }
            return result;
        }
    }


    /// <summary>
    /// Builds the full context-by-context table on the first call and caches it. Later calls are
    /// just an array lookup indexed by enum value.
    /// </summary>
    public static InputContextRelationship GetInputContextRelationship( InputContext Subject, InputContext Object ) {
        // Built lazily. Each cell holds the Inner answer for the pair, with the row as subject and
        // the column as object.
        if ( inputContextRelationships == null ) {
            inputContextRelationships = new InputContextRelationship[(int)InputContext.Length,(int)InputContext.Length];
            // The strict bounds leave Length itself out, so only real contexts are computed.
            for ( int x = 0; x < (int)InputContext.Length; x++ )
                for ( int y = 0; y < (int)InputContext.Length; y++ ) {
                    inputContextRelationships[x,y] = InputBindings.GetInputContextRelationshipInner( (InputContext)x, (InputContext)y );
                }
        }
        // An enum value outside 0 to Length-1 indexes outside the array and throws.
        return inputContextRelationships[(int)Subject, (int)Object];
    }

    /// <summary>
    /// Pairs are resolved with the lower enum value as subject. When the subject is higher, the
    /// reversed pair is computed and the answer inverted, so Overrides and OverridedBy stay
    /// symmetric.
    /// </summary>
    private static InputContextRelationship GetInputContextRelationshipInner( InputContext Subject, InputContext Object ) {
        // Same-context pairs return None, so bindings that share a context never suppress each
        // other in the first pass.
        if ( Subject == Object )
            return InputContextRelationship.None;
        if ( (int)Subject > (int)Object ) {
            // The recursion is only one level deep, because the swapped call has its subject below
            // its object and skips this branch.
            InputContextRelationship result = GetInputContextRelationshipInner( Object, Subject );
            switch ( result ) {//reverse result
                case InputContextRelationship.None:
                    return InputContextRelationship.None;
                case InputContextRelationship.OverridedBy:
                    return InputContextRelationship.Overrides;
                case InputContextRelationship.Overrides:
                    return InputContextRelationship.OverridedBy;
            }
        }
        //subject is less than the object now
        switch ( Subject ) {
            // Each case lists the higher-valued contexts it coexists with (None) and is
            // OverridedBy any other higher-valued one. If the enum declares AnyTime, InGame,
            // GalaxyView, PlanetView, WithSelection and then the context menus, the first five
            // never suppress each other and every context menu overrides all five.
            case InputContext.AnyTime:
                switch ( Object ) {
                    case InputContext.InGame:
                    case InputContext.GalaxyView:
                    case InputContext.PlanetView:
                    case InputContext.WithSelection:
                        return InputContextRelationship.None;
                }
                // Reached for a higher-valued object not listed above; AnyTime loses to it.
                return InputContextRelationship.OverridedBy;
            case InputContext.InGame:
                switch ( Object ) {
                    case InputContext.GalaxyView:
                    case InputContext.PlanetView:
                    case InputContext.WithSelection:
                        return InputContextRelationship.None;
                }
                // InGame loses to any higher-valued context outside the three listed.
                return InputContextRelationship.OverridedBy;
            case InputContext.GalaxyView:
                switch ( Object ) {
                    case InputContext.PlanetView:
                    case InputContext.WithSelection:
                        return InputContextRelationship.None;
                }
                // GalaxyView loses to any higher-valued context other than PlanetView and
                // WithSelection.
                return InputContextRelationship.OverridedBy;
            case InputContext.PlanetView:
                switch ( Object ) {
                    case InputContext.WithSelection:
                        return InputContextRelationship.None;
                }
                // PlanetView coexists only with WithSelection among the contexts above it.
                return InputContextRelationship.OverridedBy;
            case InputContext.WithSelection:
                // WithSelection lists nothing, so every higher-valued context overrides it.
                return InputContextRelationship.OverridedBy;
            case InputContext.ContextMenu_SpecialUnload:
            case InputContext.ContextMenu_Selection_TopLevel:
            case InputContext.ContextMenu_SpecialMove:
            case InputContext.ContextMenu_MapButton:
                // Context menus return None against any higher-valued context, so two context-menu
                // contexts never suppress each other.
                return InputContextRelationship.None;
        }
        // Reached only by a context missing from the switch above. Because the table is filled for
        // every pair, adding an InputContext value without handling it here makes the first lookup
        // throw.
        throw new Exception( "Undefined result for GetInputContextRelationshipInner(" + Subject.ToString() + "," + Object.ToString() + ")" );
    }
}
