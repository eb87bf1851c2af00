/*
 * Three in-game context-menu displays: one for acting on the current selection, one for saving the
 * selected units as a construction template, and one for deleting saved templates. Each class
 * keeps a single instance that its Initialize creates and registers in the shared display lists,
 * so Initialize must run before the instance is shown or switched to. On each show,
 * OnShow_Subclass rebuilds the menu as text lines whose click handlers act only on a left click
 * and return null. The Back lines and submenu lines move between displays with SwitchToDisplay,
 * and the template menus save changes through the game settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using System.Xml.Schema;
using System.Data;
using System.ComponentModel;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using AIWar;

namespace AIWar
{
  /// <summary>
  /// The menu that allows one to select percentage of a currently control-grouped set of ships
  /// </summary>
  public class SelectionManipulationMenuDisplay : FloatingInGameDisplay
  {
    /// <summary>
    /// Stays null until Initialize runs, so any display switch that targets it before then has
    /// nothing to show.
    /// </summary>
    public static SelectionManipulationMenuDisplay Instance;

    private SelectionManipulationMenuDisplay()
      : base(Language.Current.GetValue("ContextMenu_Selection"), 200, 200)
    {
    }

    /// <summary>
    /// Must be called before use!
    /// </summary>
    public static void Initialize()
    {
      Instance = new SelectionManipulationMenuDisplay();
      FloatingInGameDisplay.AllDisplays.Add(Instance);
      FloatingInGameDisplay.ContextMenuDisplays.Add(Instance);
    }

    protected override void OnShow_Subclass()
    {
      // The " >" suffix marks lines that open a submenu instead of acting directly.
      AddTextLine(Language.Current.GetValue("ContextMenu_SelectPercentageByType") + " >", false,
        delegate(MouseButtons Buttons)
        {
          if (Buttons == MouseButtons.Left)
          {
            SwitchToDisplay(SelectPercentageByTypeMenuDisplay.Instance);
          }
          return null;
        });

      AddTextLine(Language.Current.GetValue("ContextMenu_SplitSelectionAcrossControlGroups") + " >", false,
        delegate(MouseButtons Buttons)
        {
          if (Buttons == MouseButtons.Left)
          {
            SwitchToDisplay(SplitSelectionAcrossControlGroupsMenuDisplay.Instance);
          }
          return null;
        });

      //only show the "Select Ship Modules" button if we actually have ships that have module bays
      bool showSelectModulesButton = false;

      // The scan stops at the first selected object that either carries at least one non-null
      // module or is a module itself, because either case is enough to show the button.
      foreach (ForegroundObject fg in Game.Instance.selectedObjs)
      {
        if (fg.Modules != null)
        {
          foreach (ForegroundObject module in fg.Modules)
          {
            if (module != null)
            {
              showSelectModulesButton = true;
            }
          }
        }
        if (fg.UnitData.ShipType == ShipType.ShipModule)
        {
          showSelectModulesButton = true;
        }
        if (showSelectModulesButton)
          break;
      }

      if (showSelectModulesButton)
      {
        // Each click goes through every selected object. Holding Alt deselects the modules, and
        // otherwise they are selected. Unless Shift is held, each selected object is then
        // deselected, including objects that have no modules.
        AddTextLine(Language.Current.GetValue("ContextMenu_SelectShipModules"), false, delegate(MouseButtons Buttons)
        {
          if (Buttons == MouseButtons.Left)
          {
            foreach (ForegroundObject fg in Game.Instance.selectedObjs)
            {
              if (fg.Modules != null)
              {
                foreach (ForegroundObject module in fg.Modules)
                {
                  if (module != null)
                  {
                    if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Alt])
                    {
                      module.IsSelected = false;
                    }
                    else
                    {
                      module.IsSelected = true;
                    }
                  }
                }
              }
              //Deselect the module that was used to get here
              if (!Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift])
              {
                fg.IsSelected = false;
              }
            }
          }
          return null;
        });
      }

      AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, delegate(MouseButtons Buttons)
      {
        if (Buttons == MouseButtons.Left)
        {
          SwitchToDisplay(ContextMenuWindow.Instance);
        }
        return null;
      });
    }

    protected override void OnHide_Subclass()
    {
    }
  }
}

namespace AIWar
{
  /// <summary>
  /// The menu that allows a construction template to be generated and saved from whatever was currently selected
  /// </summary>
  public class CreateConstructionTemplateMenuDisplay : FloatingInGameDisplay
  {
    public static CreateConstructionTemplateMenuDisplay Instance;

    /// <summary>
    /// Persists across showings of the menu until a template is saved, so a title entered earlier
    /// still appears on the next open.
    /// </summary>
    public string TemplateTitle = "";

    private CreateConstructionTemplateMenuDisplay()
      : base(Language.Current.GetValue("ContextMenu_CreateConstructionTemplate"), 200, 200)
    {
    }

    /// <summary>
    /// Must be called before use!
    /// </summary>
    public static void Initialize()
    {
      Instance = new CreateConstructionTemplateMenuDisplay();
      FloatingInGameDisplay.AllDisplays.Add(Instance);
      FloatingInGameDisplay.ContextMenuDisplays.Add(Instance);
    }

    protected override void OnShow_Subclass()
    {
      AddTextLine(Language.Current.GetValue("ContextMenu_SetTitle") + ": " + TemplateTitle, false, delegate(MouseButtons Buttons)
      {
        if (Buttons == MouseButtons.Left)
        {
          // Setting the title is asynchronous: the prompt and a capture delegate are handed to the
          // context menu window, and the chat popup collects the text.
          ContextMenuWindow.Instance.TextReceivingPrompt = Language.Current.GetValue("ContextMenu_PleaseEnterANameForTheNewTemplate");
          ContextMenuCaptureTextInputDelegate runThis = null;
          if (runThis == null)
          {
            runThis = delegate(string Input)
            {
              // After storing the input, ReloadDisplay rebuilds the lines so the first one shows
              // the new title. The delegate then unhooks itself so later chat input no longer
              // overwrites the title.
              TemplateTitle = Input;
              ReloadDisplay();
              ContextMenuWindow.Instance.TextReceivingDelegate = null;
            };
          }
          ContextMenuWindow.Instance.TextReceivingDelegate = runThis;
          ChatPopup.Instance.Show();
        }
        return null;
      });

      AddTextLine(Language.Current.GetValue("ContextMenu_Execute"), false, delegate(MouseButtons Buttons)
      {
        if (Buttons == MouseButtons.Left)
        {
          //place all the construction units into a construction order
          List<ForegroundObject> storedUnits = new List<ForegroundObject>();
          // Only player units on the current planet are candidates, and each must be both selected
          // and eligible for templates.
          List<ForegroundObject> storedNodes = Game.Instance.CurrentPlanet.FgPlayerUnits;

          Dictionary<ForegroundObjectType, int> usedTypes = new Dictionary<ForegroundObjectType, int>();

          // The totals are long so that summing many large coordinates cannot overflow before the
          // division.
          long totalX = 0;
          long totalY = 0;
          foreach (ForegroundObject unit in storedNodes)
          {
            if (unit.IsSelected && unit.UnitData.IsEligibleForConstructionTemplates)
            {
              storedUnits.Add(unit);
              totalX += unit.LocationCenter.X;
              totalY += unit.LocationCenter.Y;
            }
          }

          // With nothing eligible selected, the click does nothing: the menu stays open and the
          // title is kept.
          if (storedUnits.Count == 0)
            return null;

          // Integer division truncates. For example, centers at X 100 and 201 give a total of 301
          // and an average of 150, so the stored offsets are -50 and 51.
          int averageX = (int)(totalX / storedUnits.Count);
          int averageY = (int)(totalY / storedUnits.Count);

          ConstructionTemplate template = new ConstructionTemplate();
          template.Title = this.TemplateTitle;

          foreach (ForegroundObject unit in storedUnits)
          {
            ZenmevelPoint localPoint = unit.LocationCenter;

            // Each placement is stored relative to the group's average center, which lets the
            // template be placed anywhere later.
            localPoint.X -= averageX;
            localPoint.Y -= averageY;
            RefPair<ZenmevelPoint, ForegroundObjectType> pair = new RefPair<ZenmevelPoint, ForegroundObjectType>(localPoint, unit.Type);
            template.UnitPlacements.Add(pair);
          }

          // The new template is appended and the settings are written to disk at once, so it
          // survives a restart.
          Game.Instance.GameSettings.ConstructionTemplates.Add(template);
          Game.Instance.GameSettings.SaveToDisk();

          // Clearing the title means the next template starts blank before the menu closes.
          this.TemplateTitle = "";
          FloatingInGameDisplay.HideDisplay(this);
        }
        return null;
      });
      AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, delegate(MouseButtons Buttons)
      {
        if (Buttons == MouseButtons.Left)
        {
          SwitchToDisplay(ContextMenuWindow.Instance);
        }
        return null;
      });
    }

    protected override void OnHide_Subclass()
    {
      // Dropping the capture delegate on hide stops text typed after the menu closes from being
      // taken as a template title.
      ContextMenuWindow.Instance.TextReceivingDelegate = null;
    }
  }
}

namespace AIWar
{
  /// <summary>
  /// The menu that allows one to clear a construction template out to be rebuilt
  /// </summary>
  public class DeleteConstructionTemplateMenuDisplay : FloatingInGameDisplay
  {
    public static DeleteConstructionTemplateMenuDisplay Instance;

    private DeleteConstructionTemplateMenuDisplay()
      : base(Language.Current.GetValue("ContextMenu_Delete"), 200, 200)
    {
    }

    /// <summary>
    /// Must be called before use!
    /// </summary>
    public static void Initialize()
    {
      Instance = new DeleteConstructionTemplateMenuDisplay();
      FloatingInGameDisplay.AllDisplays.Add(Instance);
      FloatingInGameDisplay.ContextMenuDisplays.Add(Instance);
    }

    protected override void OnShow_Subclass()
    {
      // One line is added per saved template, in list order, so each line's position matches its
      // index in ConstructionTemplates.
      for(int i=0;i<Game.Instance.GameSettings.ConstructionTemplates.Count;i++)
      {
        ConstructionTemplate template = Game.Instance.GameSettings.ConstructionTemplates[i];
        int indexForDelegate = i; //copied so that each delegate captures its own index rather than the shared loop variable
        this.AddTextLine(Language.Current.GetValue("ContextMenu_Template") + " " + template.Title, false, delegate(MouseButtons Buttons)
        {
          if (Buttons == MouseButtons.Left)
          {
            // The bound check skips the removal if the list has shrunk below this index since the
            // lines were built.
            if (indexForDelegate < Game.Instance.GameSettings.ConstructionTemplates.Count)
            {
              // Removing by index, saving, and then reloading rebuilds every line with fresh
              // indexes. For example, with three templates, clicking the second removes index 1,
              // and the reload shows two lines indexed 0 and 1.
              Game.Instance.GameSettings.ConstructionTemplates.RemoveAt(indexForDelegate);
              Game.Instance.GameSettings.SaveToDisk();
              ReloadDisplay();
            }
          }
          return null;
        });
      }

      AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, delegate(MouseButtons Buttons)
        {
          if (Buttons == MouseButtons.Left)
          {
            SwitchToDisplay(ContextMenuWindow.Instance);
          }
          return null;
        });
    }

    protected override void OnHide_Subclass()
    {
    }
  }
}
