/*
 * Edits the name and preferred color of one PlayerProfile, which may be a new profile not yet in
 * the settings list. Show records the profile and whether the settings had no profiles at that
 * moment. SubclassPreShow uses both to choose the title, fill the controls and hide Cancel. Save
 * writes the values back, adds the profile to the list if needed, makes the first profile current,
 * saves to disk and chooses which window to open next.
 */
using UnityEngine;

public class EditProfileWindow : AbstractZenmevelWindow
{
    private PlayerProfile profileToEdit;
    /// <summary>
    /// Captured in Show, before Save can add a profile, so the Save handler still knows this was
    /// the first-profile case after the list has grown.
    /// </summary>
    private bool gameSettingsHadNoProfilesWhenShown;

    private ZenmevelTextbox profileNameTextbox;
    private ZenmevelSingleSelectDropdown<Color> profilePreferredColorSelect;
    private ZenmevelButton cancelButton;

    private EditProfileWindow() : base(WindowOrderTier.Bottom)
    {
        AllowsDragging = false;
    }

    public static EditProfileWindow Instance = new EditProfileWindow();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("EditInfo");

        BeginRow();
        AddLabel(150, 20, Language.Current.GetValue("PlayerName"));
        profileNameTextbox = AddTextbox(200, 26, string.Empty);
        EndRow();
        
        BeginRow();
        AddLabel(150, 20, Language.Current.GetValue("PreferredColor"));
        // Color choices come from Player.AvailableColors; each is drawn as a solid texture, offset
        // 3 pixels into its cell.
        profilePreferredColorSelect = AddSingleSelect<Color>(25, 26, Player.AvailableColors,
             null,
            delegate (Color Item) { return ColorMath.GetSolidColorTexture_SideLength16_Alpha1(Item); });
        profilePreferredColorSelect.InternalContentDrawingOffsetX = 3;
        profilePreferredColorSelect.InternalContentDrawingOffsetY = 3;
        EndRow();

        BeginRow();
        AddLabel(100, 20, string.Empty);
        cancelButton = AddButton(115, 26, Language.Current.GetValue("Cancel"), delegate
        {
            ShouldBeDrawnNextGUIFrame = false;
            ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        AddLabel(20, 20, string.Empty);

        AddButton(115, 26, Language.Current.GetValue("Save"), delegate
        {
            string newProfileName = profileNameTextbox.GetText();
            // The sanitized text is written back to the textbox, so the user sees what will be
            // stored, even when Save then stops on a blank name.
            newProfileName = Configuration.GetSanitizedStringForStringBasedSerialization(newProfileName);
            profileNameTextbox.SetText(newProfileName);

            // A name of only spaces is rejected: "   " trims to empty, so a popup is shown and the
            // profile is left unchanged.
            if (newProfileName.Trim() == string.Empty)
            {
                Popup.Instance.Show(Language.Current.GetValue("PlayerNameCannotBeBlank"));
                return;
            }

            profileToEdit.PlayerName = newProfileName;
            profileToEdit.PreferredColor = profilePreferredColorSelect.GetSelectedItem();

            // New profiles join the list only here, so Cancel never adds a profile.
            if (!Game.Instance.GameSettings.PlayerProfiles.Contains(profileToEdit))
                Game.Instance.GameSettings.PlayerProfiles.Add(profileToEdit);
            
            if( gameSettingsHadNoProfilesWhenShown == true)
            {
                Game.Instance.GameSettings.CurrentProfile = profileToEdit;
            }

            Game.Instance.GameSettings.SaveToDisk();
            
            ShouldBeDrawnNextGUIFrame = false;

            // After the first profile is created, ProfileMenu is not reopened; in trial mode the
            // license keys window opens next, otherwise no window is requested here.
            if (gameSettingsHadNoProfilesWhenShown == false)
                ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            else if (Game.Instance.IsTrialModeBaseGame)
                LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        EndRow();

        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        // The title depends on the case: EditInfo when the profile is already listed,
        // CreateFirstProfile when no profiles existed, and AddInfo otherwise.
        if (Game.Instance.GameSettings.PlayerProfiles.Contains(profileToEdit))
            ToolbarText = Language.Current.GetValue("EditInfo");
        else if (gameSettingsHadNoProfilesWhenShown)
            ToolbarText = Language.Current.GetValue("CreateFirstProfile");
        else
            ToolbarText = Language.Current.GetValue("AddInfo");

        profileNameTextbox.SetText(profileToEdit.PlayerName);
        profilePreferredColorSelect.SetSelectedItem(profileToEdit.PreferredColor);

        //Only show the cancel button if the settings already had some profiles
        cancelButton.IsVisible = !gameSettingsHadNoProfilesWhenShown;
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();

        return base.SubclassPreRender();
    }

    public void Show(PlayerProfile ProfileToEdit)
    {
        ShouldBeDrawnNextGUIFrame = true;
        profileToEdit = ProfileToEdit;
        gameSettingsHadNoProfilesWhenShown = Game.Instance.GameSettings.PlayerProfiles.Count == 0;
    }
}
