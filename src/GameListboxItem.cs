using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry in the shared popup listbox: a display label plus a type tag and up to two attached
/// objects, which DoTypeClicked casts back according to that tag.
/// </summary>
public class GameListboxItem
{
	public string Text = String.Empty;
	public int TextWidth;
	public ListboxItemType Type;
	public object RelatedObject;
	public object RelatedObject2;
	
	/// <summary>
	/// The label's pixel width is measured once, in the small info font, so Game.Instance.renderer
	/// must already exist when an item is built; assigning Text later does not update TextWidth.
	/// </summary>
	public GameListboxItem( ListboxItemType Type, object RelatedObject, string Text )
	{
		this.Type = Type;
		this.RelatedObject = RelatedObject;
		this.Text = Text;
		this.TextWidth = Game.Instance.renderer.MeasureGUIText( this.Text, FontType.SmallInfo ).Width;
	}

	/// <summary>
	/// Same as the three-argument constructor, but also stores a second object; the click handler
	/// uses it for the button that opened the list.
	/// </summary>
	public GameListboxItem( ListboxItemType Type, object RelatedObject, object RelatedObject2, string Text )
	{
		this.Type = Type;
		this.RelatedObject = RelatedObject;
		this.RelatedObject2 = RelatedObject2;
		this.Text = Text;
		this.TextWidth = Game.Instance.renderer.MeasureGUIText( this.Text, FontType.SmallInfo ).Width;
	}
	
	static Color ItemBGColor = ColorMath.FromARGB( 80, 32, 123, 30 );
	static Color ItemBGAltColor = ColorMath.FromARGB( 80, 2, 93, 0 );
	/// <summary>
	/// Returns whether or not the listbox should close after this event
	/// </summary>
	public bool DoTypeClicked( bool IsLeftClick )
	{
		// Each case that breaks falls through to return true; the cases that return false have
		// either rebuilt the shared listbox or need it to stay open.
		switch (this.Type)
		{
			//just go to the ship
			case ListboxItemType.GotoShip:
				ForegroundObject o = (ForegroundObject)this.RelatedObject;
				// With the select-all modifier held, a click toggles the build queue instead of jumping, and it
				// returns false so the list stays open for further toggles.
				if (Game.Instance.ActiveKeyBinds[ (int)KeyBind.SelectionModifier_SelectAll ])
				{
					// A unit with no build queue, no pausable production and no self-building
					// cannot have its queue switched, so the break closes the list and sends no
					// command.
					if ((!o.UnitData.HasBuildQueue) && (!o.UnitData.CanPauseProduction) && (!o.IsSelfBuilding))
					{
						//can't turn it off
						break;
					}
						
					GameCommand command = GameCommand.Create( GameCommandType.SetBuyQueueEnabled, false );
					// The flag sent is the opposite of the current state: an enabled queue sends 0
					// and a disabled one sends 1.
					command.Fill( new object[] { o.FGObjectNumber, ( o.IsBuyQueueEnabled ? 0 : 1 ) } );
					Game.Instance.RequestGameCommand( command );
					return false;
				}

				else if ( ( o.CurrentPlanet == null && ( o.TransportingObject == null || o.TransportingObject.CurrentPlanet == null ) ) || o.Health <= 0 )
				{
					//play a failure sound
					Game.Instance.PlaySound( "Buzz" , SoundType.Interface);

					//do not allow them to do so
					return false;
				}
				

				// Only player units on the planet being viewed are deselected before the view
				// moves, so the jump ends with a single unit selected.
				Game.Instance.CurrentPlanet.FgPlayerUnits.ForEach(delegate(ForegroundObject obj) {
					obj.IsSelected = false; } );

				// A unit inside a transport is reached through its carrier: the carrier's planet
				// is shown and the carrier is selected and centred instead of the unit.
				if ( o.TransportingObject != null )
				{
					Game.Instance.SetCurrentPlanet( o.TransportingObject.CurrentPlanet, false );
					o.TransportingObject.IsSelected = true;
					Game.Instance.SetViewportCenter( o.TransportingObject.LocationCenter.X, o.TransportingObject.LocationCenter.Y );
				}
				else 
				{
					Game.Instance.SetCurrentPlanet( o.CurrentPlanet, false );
					o.IsSelected = true;
					Game.Instance.SetViewportCenter( o.LocationCenter.X, o.LocationCenter.Y );
				}
			break;
			
			//attempt to gift the object
			case ListboxItemType.GiftShips:
				// For gifting, RelatedObject holds the giving player, and the popup is handed that
				// player's GiftingToCallback.
				Player gifter = (Player)this.RelatedObject;
					
				ConfirmPopup
					.Instance
					.Show( Language.Current.GetValue( "ReallyGift" ), gifter.GiftingToCallback, null );
			break;

			//select only ships of this type
			case ListboxItemType.SelectShipType:
				// The double cast unboxes RelatedObject as an int before turning it into the enum,
				// so the item may carry a plain boxed int.
				ForegroundObjectType newSelectionType = (ForegroundObjectType)(int)this.RelatedObject;
				ForegroundUnitType newSelectionUnitType = DatabaseContent.UnitTypes[newSelectionType];
				// A left click keeps only the chosen type selected, or the chosen ship type when
				// the select-all modifier is held and the unit type is known; any other click deselects the
				// chosen type. Nothing is ever added to the selection here.
				Game.Instance.CurrentPlanet.FgPlayerUnits.ForEach(delegate(ForegroundObject obj ) {
					if ( IsLeftClick )
					{
						if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll] && newSelectionUnitType != null )
						{
							//check shiptypes instead
							if ( obj.IsSelected && obj.UnitData.ShipType != newSelectionUnitType.ShipType )
								obj.IsSelected = false;
						}
						else
						{
							if ( obj.IsSelected && obj.Type != newSelectionType )
								obj.IsSelected = false;
						}
					}
					else
					{
						if ( obj.IsSelected && obj.Type == newSelectionType )
							obj.IsSelected = false;
					}
				} );
				// With the modifier held, the list is hidden and emptied here, and the originating
				// button is clicked again with both flags set.
				if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.SelectionModifier_SelectAll] )
				{
					//if they control+clicked a ship type, make sure to
					//close the ship type list behind it, as well
					Game.Instance.PopupListbox.IsVisible = false;
					Game.Instance.PopupListbox.Title = String.Empty;
					Game.Instance.PopupListbox.ClearItems();
					((GameButton)this.RelatedObject2 ).DoTypeClicked( true, true );
					return false; //signal to close the dlg later
				}
			break;
			
			case ListboxItemType.ChangeGalaxyDisplay:
				// Display mode and filter changes are written to the settings file on every click,
				// so they are restored next session.
				GalaxyDisplayMode newMode = (GalaxyDisplayMode)(int)this.RelatedObject;
				Game.Instance.GalaxyDisplay = newMode;
				Game.Instance.GameSettings.LastGalaxyDisplay = newMode;
				Game.Instance.GameSettings.SaveToDisk();
			break;
			
			case ListboxItemType.ChangeGalaxyFilter:
				GalaxyDisplayFilter newFilter = (GalaxyDisplayFilter)(int)this.RelatedObject;
				Game.Instance.GalaxyFilter = newFilter;
				Game.Instance.GameSettings.LastGalaxyFilter = newFilter;
				Game.Instance.GameSettings.SaveToDisk();
			break;
			
			case ListboxItemType.ChangeMinimapDisplay:
				// The minimap mode is not saved; only the originating button's tooltip is
				// rewritten to show the new mode.
				MiniMapDisplayMode newMMMode = (MiniMapDisplayMode)(int)this.RelatedObject;
				Game.Instance.MiniMapDisplay = newMMMode;
				((GameSmallButton)this.RelatedObject2).PopupText = Language.DMinimapModes + "   " + Language.CurrentMinimapDisplay.GetValue( newMMMode.ToString() );
			break;

			case ListboxItemType.GalaxyFindMobileMilitary:
			{
				GameSmallButton btn = (GameSmallButton)this.RelatedObject2;
				// The same shared listbox is refilled with a new title, so this click swaps the
				// list contents in place rather than opening a second list.
				Game.Instance.PopupListbox.StartAddingItems( Language.Current.GetValue( "MFindMilitaryT" ), false, btn );

				Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
				List<ShipTypeText> shipTypes = new List<ShipTypeText>();
				// Only ship types the local player owns at least one of, and that appear in the
				// mobile military table, are listed, sorted by display name.
				foreach ( KeyValuePair<ShipType,int> kvp in p.ShipTypeCounts )
				{
					if ( kvp.Value <= 0 )
						continue;
					if ( !DatabaseContent.MobileMilitaryShipTypes.ContainsKey( kvp.Key ) )
						continue;

					shipTypes.Add( new ShipTypeText( kvp.Key, ShipTypeData.Dictionary[kvp.Key].Name ) );
				}
				shipTypes.Sort( delegate( ShipTypeText s1, ShipTypeText s2 ) { return s1.Text.CompareTo( s2.Text ); } );

				foreach ( ShipTypeText unit in shipTypes )
				{
					Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.GalaxyFindShipShipType, unit.Type, btn, unit.Text ) );
				}

				// Bounds must be recalculated before EndAddingItems, because the position uses the
				// new height. For example, with window xMax 300.4, y 50 and height 120, the list
				// is placed at (310, 190).
				Game.Instance.PopupListbox.RecalculateBounds();
				Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create( Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.xMax ) + 10,
					Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.y ) + 20 + Game.Instance.PopupListbox.Bounds.Height ) );
				return false;
			}

			case ListboxItemType.GalaxyFindShipType:
			{
				GameSmallButton btn = (GameSmallButton)this.RelatedObject2;

				ShipType type = (ShipType)(int)this.RelatedObject;
				Game.Instance.PopupListbox.StartAddingItems( Language.Current.GetValue( "MFindShipsT" ) + ShipTypeData.Dictionary[type].Name, false, btn );

				Player p = Game.Instance.players[Game.Instance.LocalPlayerNumber];
				
				List<ForegroundUnitType> units = new List<ForegroundUnitType>();
				// Keeps owned unit types (count above zero) whose ship type matches the chosen
				// one, sorted by type name; each becomes a GalaxyFindShip item.
				foreach ( KeyValuePair<ForegroundObjectType,int> kvp in p.UnitTypeCounts )
				{
					if ( kvp.Value <= 0 )
						continue;
					ForegroundUnitType unit = p.UnitTypes[kvp.Key];
					if ( unit.ShipType != type )
						continue;
					units.Add( unit );
				}
				units.Sort( delegate( ForegroundUnitType s1, ForegroundUnitType s2 ) { return s1.TypeName.CompareTo( s2.TypeName ); } );

				foreach ( ForegroundUnitType unit in units )
				{
					Game.Instance.PopupListbox.AddItem( new GameListboxItem( ListboxItemType.GalaxyFindShip, unit, btn, unit.TypeName ) );
				}

				Game.Instance.PopupListbox.RecalculateBounds();
				Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create( Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.xMax ) + 10,
					Mathf.RoundToInt( GameSmallButtonWindow.Instance.Bounds.y ) + 20 + Game.Instance.PopupListbox.Bounds.Height ) );
				return false;
			}
			
			case ListboxItemType.GalaxyFindShip:
				// Find mode searches by unit type here; IsFindByShipShipType tells the game which
				// of FindShipType or FindShipShipType to use.
				Game.Instance.InputMode = InputMode.FindShips;
				Game.Instance.IsFindByShipShipType = false;
				Game.Instance.FindShipType = (ForegroundUnitType)this.RelatedObject;
				foreach ( Planet pnet in Game.Instance.planets )
				{
					// Every planet's find counters are reset to zero and the planet is marked
					// selected, so the new search starts from a clean state.
					pnet.FindCount = 0;
					pnet.TransportFindCount = 0;
					pnet.IsFindSelected = true;
				}
				Game.Instance.PlaySound( "TabChange", SoundType.Interface );
			break;

			case ListboxItemType.GalaxyFindShipShipType:
				Game.Instance.InputMode = InputMode.FindShips;
				Game.Instance.IsFindByShipShipType = true;
				Game.Instance.FindShipShipType = (ShipType)(int)RelatedObject;
				foreach ( Planet pnet in Game.Instance.planets )
				{
					pnet.FindCount = 0;
					pnet.TransportFindCount = 0;
					pnet.IsFindSelected = true;
				}
				Game.Instance.PlaySound( "TabChange", SoundType.Interface );
			break;


			case ListboxItemType.ExecuteDelegate:
				// The delegate is invoked first and only then recorded on the listbox as the one
				// that spawned it.
				ZenmevelProcedureDelegate procedureDelegate = (ZenmevelProcedureDelegate)this.RelatedObject;
				procedureDelegate();

				Game.Instance.PopupListbox.DelegateThatSpawnedThisListbox = procedureDelegate;
				return false;
		}

		return true;
	}
	
	/// <summary>
	/// The body is empty, so calling Render draws nothing for the item.
	/// </summary>
	public void Render( UnityRenderer R, ZenmevelPoint Position, bool IsAltColor, int Width )
	{
	}
}
