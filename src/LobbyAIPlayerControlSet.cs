using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls for one AI slot; PlayerNumber (8 or 9) ties it to Game.Instance.players. Every
/// machine shows them, but only the host's choices are written to the player and sent.
/// </summary>
public class LobbyAIPlayerControlSet //intentionally not a MonoBehaviour
{
    /// <summary>
    /// Non-random AI types are indented by this in the type list, which sets the random picks
    /// apart.
    /// </summary>
    public const string AI_PREFIX = "   ";

    public readonly int PlayerNumber;
    public readonly ZenmevelSingleSelectDropdown<AITypeData> PlayerAITypeSelect;
    public readonly ZenmevelSingleSelectDropdown<FInt> PlayerAIDifficultySelect;
    public readonly ZenmevelSingleSelectDropdown<Color> PlayerColorSelect;
    public readonly ZenmevelSingleSelectDropdown<int> PlayerHandicapSelect;


    public LobbyAIPlayerControlSet(AbstractZenmevelWindow ParentWindow, int PlayerNumber)
    {
        this.PlayerNumber = PlayerNumber;

        // The type list is filled by Initialize, each time the lobby opens.
        this.PlayerAITypeSelect = ParentWindow.AddSingleSelect<AITypeData>(200, 26, null, delegate(AITypeData Item)
        { //on selection
            this.HandleChangeToAIPlayer();
        },
        delegate(AITypeData Item)
        {
            return (Item.IsRandom ? string.Empty : AI_PREFIX) + "AI - " + Item.Name;
        });

        this.PlayerAIDifficultySelect = ParentWindow.AddSingleSelect<FInt>(90, 26, DifficultyList, delegate(FInt Item)
        { //on selection
            this.HandleChangeToAIPlayer();
        },
        delegate(FInt Item)
        {
            return GetDifficultyText(Item);
        });

        this.PlayerColorSelect = ParentWindow.AddSingleSelect<Color>(25, 26, Player.AvailableColors, delegate(Color Item)
        { //on selection
            this.HandleChangeToAIPlayer();
        },
        delegate(Color Item)
        {
            return ColorMath.GetSolidColorTexture_SideLength16_Alpha1(Item);
        });

        this.PlayerColorSelect.InternalContentDrawingOffsetX = 3;
        this.PlayerColorSelect.InternalContentDrawingOffsetY = 3;

        this.PlayerHandicapSelect = ParentWindow.AddSingleSelect<int>(60, 26, Configuration.ValidPlayerHandicaps, delegate(int Item)
        { //on selection
            this.HandleChangeToAIPlayer();
        },
        delegate(int Item)
        {
            return Item.ToString() + "%";
        });
    }

    /// <summary>
    /// Difficulties 1 to 10 in whole steps, so a saved index of 6 (the settings default) is
    /// difficulty 7.
    /// </summary>
    private static readonly List<FInt> DifficultyList;
    static LobbyAIPlayerControlSet()
    {
        DifficultyList = new List<FInt>();
        for (int i = 1; i <= 10; i++)
            DifficultyList.Add((FInt)i);
    }

    /// <summary>
    /// Shows at most two decimals and drops trailing zeros: 7 shows as "7".
    /// </summary>
    private static string GetDifficultyText(FInt Difficulty)
    {
        return Math.Round(Difficulty.ToDoubleNonSim(), 2).ToString("0.##");
    }

    /// <summary>
    /// Refills the type list with every AI type this game may use (trial, expansions and the
    /// types disabled in the settings are left out). If none is left, Entrenched_Homeworlder is the
    /// only entry, so the list is never empty. SetItems clears the selection, so the caller sets it
    /// again.
    /// </summary>
    public void Initialize()
    {
        AITypeData.FillWorkingList(true, true, true, true, false, true);
        List<AITypeData> types = new List<AITypeData>(AITypeData.WorkingList);
        if (types.Count == 0)
            types.Add(AITypeData.Dictionary[AIType.Entrenched_Homeworlder]);
        this.PlayerAITypeSelect.SetItems(types);
    }

    /// <summary>
    /// Writes the controls into this slot's player and sends it to the clients. Only the host does
    /// this, and only once a type is selected; the name reads like "AI 1 - " plus the type name and
    /// difficulty.
    /// </summary>
    public void HandleChangeToAIPlayer()
    {
        if (!Game.Instance.IsGameHost)
            return;
        AITypeData typeData = this.PlayerAITypeSelect.GetSelectedItem();
        if (typeData == null)
            return;

        Player player = Game.Instance.players[this.PlayerNumber];
        player.Type = PlayerType.AI;
        player.AIType = typeData.AIType;
        player.AIDifficulty = this.PlayerAIDifficultySelect.GetSelectedItem();
        player.Color = this.PlayerColorSelect.GetSelectedItem();
        player.Handicap = this.PlayerHandicapSelect.GetSelectedItem();

        // White is never kept as a player colour; it becomes royal blue.
        if (player.Color == ColorMath.White)
            player.Color = ColorMath.RoyalBlue;

        // With ten slots, player 8 is "AI 1" and player 9 is "AI 2".
        player.Name = "AI " + (1 + this.PlayerNumber - (Player.MaximumPlayerCount - 2)) + " - " + typeData.Name + " (" + GetDifficultyText(player.AIDifficulty) + Language.Current.GetValue("AIDifficulty");

        //And send over the network
        Game.Instance.SendPlayerUpdate(this.PlayerNumber, -1, false);
    }
}
