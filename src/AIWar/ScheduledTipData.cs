/*
 * Queues a tooltip request from a Windows Forms control and later passes it to TipWindow. The
 * first constructor snapshots what the control points at: the list row under the cursor, the combo
 * box selection or an item the caller gives. For the lobby ship-type tip it also looks up the
 * hovered planet's bonus prototype and updates the overall ship cap. The second constructor builds
 * a clear request. TryExecute refuses until the request is 100 ms old, then shows or clears the
 * tip, and AreEqual compares two requests.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace AIWar
{
	public class TipData
	{
		public Tip Tip;
		public TipSide Side;

		public TipData(Tip Tip, TipSide Side)
		{
			this.Tip = Tip;
			this.Side = Side;
		}
	}

	public class ScheduledTipData
	{
		public TipData TipData;
		public int ManualSelectedIndex = -1;
		public object ManualSelectedItem;
		public bool UseManualSelected;

		public string ClearSource = "";
		public Control Source;
		public DateTime CreationTime;
		public bool IsClearOperation;

		public int SourceIndex = -1;
		public string SourceValue = "";
		public ForegroundObject SourcePrototype;
		public Object SourceItem;

		public Control ContainingControl;
		
		public ScheduledTipData(TipData TipData, bool UseManualSelected,
			object ManualSelectedItem, int ManualSelectedIndex, Control Source,
			Control ContainingControl )
		{
			this.TipData = TipData;
			this.UseManualSelected = UseManualSelected;
			this.ManualSelectedItem = ManualSelectedItem;
			this.ManualSelectedIndex = ManualSelectedIndex;
			this.Source = Source;
			this.ContainingControl = ContainingControl;
			CreationTime = DateTime.Now;

			if (this.Source != null)
			{
				if (this.Source is CheckedListbox)
				{
					CheckedListbox clb = (CheckedListbox)this.Source;
					// The cursor's screen position is converted to list coordinates to find the
					// row under it; SourceValue is read only when that index points to an existing
					// child control.
					SourceIndex = clb.IndexFromPoint(clb.PointToClient(Cursor.Position));
					if (SourceIndex >= 0 && SourceIndex < clb.Controls.Count)
					{
						SourceValue = clb.Controls[SourceIndex].Text;
					}
				}
				else if (this.Source is ComboBox)
				{
					SourceIndex = ((ComboBox)Source).SelectedIndex;
					SourceItem = ((ComboBox)this.Source).SelectedItem;
				}
			}

			// A manual selection overrides whatever was read from the control.
			if (this.UseManualSelected)
			{
				SourceIndex = this.ManualSelectedIndex;
				SourceItem = this.ManualSelectedItem;
			}

			//try add in the ship type stuff
			if (TipData.Tip == Tip.LobbyShipType)
			{
				Planet P = Windows.Lobby.Instance.GetMouseOverPlanet();
				if (P != null && DatabaseContent.FgBonusPrototypes.ContainsKey(P.StartingBonusShipType) )
				{
					this.SourcePrototype = DatabaseContent.FgBonusPrototypes[ P.StartingBonusShipType ];

					//now, we need to figure out what the cap would have been...
					int playerCount = 0;
					int enemyCount = 0;
					foreach (Planet planet in Game.Instance.planets)
					{
						if (planet.IsObstacle)
							continue;
						if (planet.ControllingPlayer < 0 || planet.ControllingPlayer >= 8)
							continue;

						playerCount++;

						if( planet.ControllingPlayer == Game.Instance.LocalPlayerNumber )
							enemyCount++;
					}
					if( playerCount == 0 ) playerCount = 1;
					if (enemyCount == 0) enemyCount = 1;
					
					// Counts planets held by players 0 to 7 and, of those, the ones held by the
					// local player, each floored at 1. Example: 3 such planets with 1 local gives
					// 100 + 5*14 = 170, multiplied by 1 when the hovered planet is local or
					// unowned.
					Game.Instance.OverallShipCap = 100 + (8 - playerCount) * 14;
					if (P.ControllingPlayer == Game.Instance.LocalPlayerNumber || P.ControllingPlayer < 0 || P.ControllingPlayer >= 8)
					{
						Game.Instance.OverallShipCap *= enemyCount;
					}

					this.SourcePrototype.UnitData.ResetInternalValues();
					this.SourcePrototype.UnitData.ResetTextLines();
				}


			}
		}

		/// <summary>
		/// CreationTime keeps its default here, so TryExecute handles a clear at its first call.
		/// </summary>
		public ScheduledTipData(bool IsClearOperation, string ClearSource, 
			Control ContainingControl)
		{
			this.IsClearOperation = IsClearOperation;
			this.ClearSource = ClearSource;
			this.ContainingControl = ContainingControl;
		}

		public bool TryExecute()
		{
			// Returning false keeps the request waiting; past 100 ms it clears or sets the tip,
			// clearing instead when SetText reports failure, and returns true.
			if( ( DateTime.Now - this.CreationTime ).TotalMilliseconds < 100.0 )
				return false;

			if (IsClearOperation)
				TipWindow.Instance.StopDisplay();
			else if( !TipWindow.Instance.SetText( this ) )
				TipWindow.Instance.StopDisplay();

			return true;
		}

		public bool AreEqual(ScheduledTipData OtherData)
		{
			//the reasoning here is that once we stop showing tooltips when the mouse leaves a control, we'll sometimes get an extraneous
			//clear at the right around the time that this next occurs
			if( this.ContainingControl != OtherData.ContainingControl )
				return false;

			// Objects are compared by reference and SourceValue by text; SourceItem, ClearSource
			// and CreationTime take no part.
			if (this.IsClearOperation == OtherData.IsClearOperation &&
				this.ManualSelectedIndex == OtherData.ManualSelectedIndex &&
				this.ManualSelectedItem == OtherData.ManualSelectedItem &&
				this.UseManualSelected == OtherData.UseManualSelected &&
				this.Source == OtherData.Source &&
				this.TipData == OtherData.TipData &&
				this.SourceIndex == OtherData.SourceIndex &&
				this.SourceValue == OtherData.SourceValue &&
				this.SourcePrototype == OtherData.SourcePrototype )
				return true;
			return false;
		}
	}
}
