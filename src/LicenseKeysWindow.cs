/*
 * Lets the player enter license keys for the base game and two expansions, and turn each installed
 * expansion on or off. SubclassInit builds the rows once. SubclassPreShow sets the controls from
 * GameSettings and the vendor code each time the window opens. The Save callback strips whitespace
 * from the typed keys and validates them. It writes accepted keys and the expansion on/off flags
 * to GameSettings, saving to disk, and sets Game.ExpansionStatuses. Arrays here are indexed from
 * 0, while settings and statuses use i + 1, because index 0 means the base game.
 */
using UnityEngine;

public class LicenseKeysWindow:AbstractZenmevelWindow
{

    /// <summary>
    /// Sits in the bottom window tier and cannot be dragged; it is created only through the static
    /// Instance.
    /// </summary>
    private LicenseKeysWindow():base(WindowOrderTier.Bottom)
    {
        this.AllowsDragging = false;
    }

    /// <summary>
    /// The single shared window, built when the class is first used.
    /// </summary>
    public static LicenseKeysWindow Instance = new LicenseKeysWindow();


    #region Fields
    /// <summary>
    /// Target of the buy button; SubclassPreShow may replace or blank it, and a blank value hides
    /// the button.
    /// </summary>
    public string BuyLocation = "http://shop.example/buy.php";


    ZenmevelTextbox licenseKeyTextbox;
    /// <summary>
    /// Entry i belongs to expansion i + 1 and stays null if that expansion was Missing when
    /// SubclassInit ran.
    /// </summary>
    ZenmevelTextbox[] expansionLicenseKeyTextboxes = new ZenmevelTextbox[2];
    /// <summary>
    /// Same indexing and null rule as expansionLicenseKeyTextboxes; SubclassPreShow skips a row
    /// whose toggle or textbox is null.
    /// </summary>
    ZenmevelToggle[] expansionEnabledToggles = new ZenmevelToggle[2];
    ZenmevelButton buyLicenseButton;
    ZenmevelButton ok_CancelButton;

    /// <summary>
    /// Both flags are set to true in SubclassPreShow for certain vendor codes and are never reset
    /// in this class.
    /// </summary>
    public bool IsUpdateDisabled;
    public bool IsTrialDisabled;
    #endregion Fields
    #region Methods


    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue( "LicenseKeysHeader");

            this.BeginRow();
            this.AddLabel(260, 20, Language.Current.GetValue("LicenseKeyMain"));
            this.licenseKeyTextbox = this.AddTextbox(300, 20, string.Empty);
            this.EndRow();

            this.AddLabel(460, 20, Language.Current.GetValue("LicenseKeyExpansions"), FontType.BlackSemiSmall);
            this.AddLabel(460, 80, Language.Current.GetValue("LicenseKeyExpansionsExplanation"), FontType.LightSmall);
            for( int i=0; i<2; i++ )
            {
                this.BeginRow();
                // A missing expansion gets a plain label and no controls, so its array slots stay
                // null.
                if (Game.ExpansionStatuses[i + 1] == ExpansionsStatus.Missing)
                    this.AddLabel(460, 20, Language.Current.GetValue("Expansion" + (i + 1) + "NameFull") + " " + Language.Current.GetValue("ExpansionMissing"));
                else
                {
                    this.expansionEnabledToggles[i] = this.AddToggle(260, 20, Language.Current.GetValue("Expansion" + (i + 1) + "NameFull"));
                    this.expansionLicenseKeyTextboxes[i] = this.AddTextbox(300, 20, string.Empty);
                }
                EndRow();
            }

            this.AddLabel(20, 20, string.Empty);

            this.BeginRow();
            this.buyLicenseButton = this.AddButton(115, 26, Language.Current.GetValue("BuyLicense"), () =>
                {
                    System.Diagnostics.Process.Start(this.BuyLocation);
                } );

            // Hides this window and brings the main menu back; Save hides this window without
            // showing the main menu.
            this.ok_CancelButton = this.AddButton(115, 26, Language.Current.GetValue("Cancel"), () =>
                {
                    //nothing changed a bit, just leave
                    this.ShouldBeDrawnNextGUIFrame = false;
                    MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
                } );

             // Save: handles the base key, then each installed expansion, then reports the results
             // in one popup.
             ZenmevelButton okButton = this.AddButton(115, 26, Language.Current.GetValue("Save"), () =>
                {
                    string goodKeys = string.Empty;
                    string badKeys = string.Empty;

                    //0 == base game
                    if (!Game.Instance.IsValidLicenseKey(Game.Instance.GameSettings.LicenseKey ))
                    {
                        // Spaces, tabs and line breaks are removed before checking the key, so a
                        // key pasted with breaks still validates; text that is empty afterwards
                        // adds nothing to goodKeys or badKeys.
                        string newLicenseKeyString = this.licenseKeyTextbox.GetText().Replace(" ", string.Empty).Replace("\t", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty);
                        if (newLicenseKeyString != string.Empty)
                        {
                            if (Game.Instance.IsValidLicenseKey(newLicenseKeyString))
                            {
                                Game.Instance.GameSettings.LicenseKey = newLicenseKeyString;
                                Game.Instance.GameSettings.SaveToDisk();
                                this.licenseKeyTextbox.SetText(Language.Current.GetValue("BaseGameUnlocked"));
                                goodKeys = goodKeys + Language.Current.GetValue("InvalidKeyBaseGameSuffix");
                            }
                            else
                            {
                                badKeys = badKeys + Language.Current.GetValue("InvalidKeyBaseGameSuffix");
                            }
                        }
                    }

                    //1+ == expansions
                    for (int i = 0; i < 2; i++)
                    {
                        this.BeginRow();
                        if ( Game.ExpansionStatuses[i+1] != ExpansionsStatus.Missing )
                        {
                            //always store off disablement, regardless of license key
                            ZenmevelToggle et = this.expansionEnabledToggles[i];
                            bool isEnabledAssumingLicense = et.GetIsOn();
                            // Writes the flag only when no entry exists or it differs from the
                            // toggle. For example, toggle on gives isEnabledAssumingLicense true;
                            // a stored false then matches, and nothing is saved.
                            if ( !Game.Instance.GameSettings.ExpansionsDisabled.ContainsKey(i+1) || Game.Instance.GameSettings.ExpansionsDisabled[i + 1] != !isEnabledAssumingLicense )
                            {
                                // A changed on/off flag tells the lobby options screen to refill
                                // its controls and options from settings.
                                LobbyOptions.Instance.NeedToPopulateControlsFromSettings = true;
                                LobbyOptions.Instance.NeedToPopulateOptionsFromControls = true;
                                Game.Instance.GameSettings.ExpansionsDisabled[i + 1] = !isEnabledAssumingLicense;
                                Game.Instance.GameSettings.SaveToDisk();
                            }
                            bool needToPopulateTrialStatus;
                            //store key if we don't already have one
                            if ( !Game.Instance.GameSettings.ExpansionLicenseKeys.ContainsKey(i+1) || !Game.Instance.IsValidExpansionKey(Game.Instance.GameSettings.ExpansionLicenseKeys[i+1], i+1, true) )
                            {
                                needToPopulateTrialStatus = true;
                                string newLicenseKeyString = this.expansionLicenseKeyTextboxes[i].GetText().Replace(" ", string.Empty).Replace("\t", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty);
                                if (newLicenseKeyString != string.Empty)
                                {
                                    if (Game.Instance.IsValidExpansionKey(newLicenseKeyString, i + 1, true))
                                    {
                                        Game.Instance.GameSettings.ExpansionLicenseKeys[i + 1] = newLicenseKeyString;
                                        Game.Instance.GameSettings.SaveToDisk();
                                        this.expansionLicenseKeyTextboxes[i].SetText(Language.Current.GetValue("ExpansionUnlocked"));
                                        if (goodKeys != string.Empty)
                                            goodKeys = goodKeys + "\n";
                                        goodKeys = goodKeys + Language.Current.GetValue("Expansion" + (i + 1) + "NameFull");
                                        // An accepted key clears the trial flag, so the status
                                        // below becomes Available or DisabledFull.
                                        needToPopulateTrialStatus = false;
                                    }
                                    else
                                    {
                                        if (badKeys != string.Empty)
                                            badKeys = badKeys + "\n";
                                        badKeys = badKeys + Language.Current.GetValue("Expansion" + (i + 1) + "NameFull");
                                    }
                                }
                            }
                            else
                                needToPopulateTrialStatus = false;
                            //If we still need to populate the trial status:
                            if ( needToPopulateTrialStatus )
                            {
                                // No valid stored key and no valid new key: the expansion runs as
                                // a trial, on or off according to the toggle.
                                if (isEnabledAssumingLicense)
                                    Game.ExpansionStatuses[i+1] = ExpansionsStatus.TrialOnly;
                                else
                                    Game.ExpansionStatuses[i + 1] = ExpansionsStatus.DisabledTrial;
                            }
                            else
                            {
                                //Someone just added the expansion, so they're no longer in "trial only" mode
                                if (isEnabledAssumingLicense)
                                    Game.ExpansionStatuses[i + 1] = ExpansionsStatus.Available;
                                else
                                    Game.ExpansionStatuses[i + 1] = ExpansionsStatus.DisabledFull;
                            }
                        }
                    }

                    //just to be safe, re-populate the music lists
                    Game.Instance.PopulateMusicLists();

                    // Successes and failures go into one message, separated by blank lines,
                    // because only the popup window can show them.
                    if (badKeys != string.Empty || goodKeys != string.Empty)
                    {
                        //our technique for showing messages is hardly general or encapsulated, unfortunately
                        //so we're going to have to be ugly and go back to the pop-up window to show these
                        string message = string.Empty;
                        if (goodKeys != string.Empty)
                            message = message + Language.Current.GetValue("LicenseKey_Succesful_Header") + "\n\n" + goodKeys + "\n\n" + Language.Current.GetValue("LicenseKey_Succesful_Suffix");
                        if (badKeys != string.Empty)
                        {
                            if (message != string.Empty)
                                message += "\n\n\n\n";
                            message = message + Language.Current.GetValue("InvalidKeyT") + " " + Language.Current.GetValue("InvalidKeyMidfix") + "\n\n" + badKeys + "\n\n" + Language.Current.GetValue("InvalidKey1") + "\n" + Language.Current.GetValue("InvalidKey2");
                           
                        }
                        if (message != string.Empty)
                            Popup.Instance.Show(message);
                    }
                    //Only close the window if we successfully recognized ALL keys ... if some were bad, we'll stick around so they can look at the message we just produced
                    if (badKeys == string.Empty)
                        this.ShouldBeDrawnNextGUIFrame = false;
                } );
            this.EndRow();

            // The two button x positions below are set after this call.
            this.SetFromControls();

            // Right-aligns Save to the window's width and puts Cancel 10 pixels to its left; the
            // buy button keeps its place in the row.
            okButton.childBounds.x = this.Bounds.width - okButton.childBounds.width;
            this.ok_CancelButton.childBounds.x = okButton.childBounds.x - 10 - this.ok_CancelButton.childBounds.width;
    }

    protected override void SubclassPreShow()
    {
        //per build independent set of custom behaviors for different release builds that need kind of a lot of custom behavior
        switch (Game.VendorCode)
        {
            case "IMPULSE":
                this.BuyLocation = string.Empty;
                this.IsUpdateDisabled = true;
                break;
            case "QUATANO":
                this.BuyLocation = string.Empty;
                break;
            case "TELRATEC":
                this.BuyLocation = string.Empty;
                this.IsTrialDisabled = true;
                break;
            case "MELBELIO":
                this.BuyLocation = string.Empty;
                break;
            case "BRADALIX":
                this.BuyLocation = "http://reseller.example/games/ai-war";
                break;
        }

        // The buy button is hidden whenever no purchase link remains.
        if (this.BuyLocation == string.Empty)
            this.buyLicenseButton.IsVisible = false;

        // If a valid base key is stored, its textbox is locked and the cancel button reads Cancel;
        // otherwise the textbox is cleared and the button offers to continue the trial.
        if (Game.Instance.IsValidLicenseKey(Game.Instance.GameSettings.LicenseKey))
        {
            this.licenseKeyTextbox.SetText(Language.Current.GetValue("BaseGameUnlocked"));
            this.licenseKeyTextbox.IsEnabled = false;
            this.ok_CancelButton.SetText(Language.Current.GetValue("Cancel"));
        }
        else
        {
            this.licenseKeyTextbox.SetText(string.Empty);
            this.licenseKeyTextbox.IsEnabled = true;
            this.ok_CancelButton.SetText(Language.Current.GetValue("ContinueTrial"));
        }

        //1+ == expansions
        for (int i = 0; i < 2; i++)
        {
            ZenmevelToggle toggle = this.expansionEnabledToggles[i];
            ZenmevelTextbox text = this.expansionLicenseKeyTextboxes[i];
            // The null check skips expansions that were Missing when SubclassInit ran.
            if (toggle != null && text != null)
            {
                // The toggle is on only for TrialOnly and Available; Missing and both Disabled
                // states leave it off.
                switch (Game.ExpansionStatuses[i + 1])
                {
                    case ExpansionsStatus.Missing:
                    case ExpansionsStatus.DisabledTrial:
                    case ExpansionsStatus.DisabledFull:
                        toggle.SetIsOn(false);
                        break;
                    case ExpansionsStatus.TrialOnly:
                    case ExpansionsStatus.Available:
                        toggle.SetIsOn(true);
                        break;
                }

                // A stored valid key locks the textbox with an unlocked message, matching the
                // check Save uses before it will accept a new key.
                if (Game.Instance.GameSettings.ExpansionLicenseKeys != null && Game.Instance.GameSettings.ExpansionLicenseKeys.ContainsKey(i + 1) && Game.Instance.IsValidExpansionKey(Game.Instance.GameSettings.ExpansionLicenseKeys[i+1], i + 1, true))
                {
                    text.SetText(Language.Current.GetValue("ExpansionUnlocked"));
                    text.IsEnabled = false;
                }
                else
                {
                    text.SetText(string.Empty);
                    text.IsEnabled = true;
                }

                this.EndRow();
            }
        }
    }

    protected override bool SubclassPreRender()
    {
        // Centers the window again before each render, then defers to the base class.
        this.CenterWindow();

        return base.SubclassPreRender();
    }
    #endregion Methods
}
