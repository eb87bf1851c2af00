/*
 * Builds a move order for the currently selected ships through a small floating context menu.
 * Initialize creates the single Instance and registers it in the shared display lists, so it must
 * run before the menu is shown. Each show turns on destination drawing in ContextMenuWindow, loads
 * four move flags from the selection, and rebuilds the menu lines, whose click handlers flip the
 * flag fields. Execute reads those fields and the chosen destination to request one SetFormation
 * or SetMoveDestination command. Hiding the menu turns destination drawing off again.
 */
using System.Windows.Forms;

namespace AIWar
{
    public class SpecialMoveMenuDisplay : FloatingInGameDisplay
    {
        public static SpecialMoveMenuDisplay Instance;
		private bool isGroupMove;
		private bool isFormationMove;
		private bool isAttackMove;
		private bool isFreeRoamingDefenderMove;
        /// <summary>
        /// Not filled by SetMoveFlagsFromSelectedShips, so unlike the other four flags it keeps its
        /// last value from one showing of the menu to the next.
        /// </summary>
        private bool isQueuedMove;

        /// <summary>
        /// Private, so Initialize is the only way to create the menu.
        /// </summary>
        private SpecialMoveMenuDisplay()
            : base(Language.Current.GetValue("ContextMenu_SpecialMove"), 200, 200)
        {
        }

        public static void Initialize()
        {
            Instance = new SpecialMoveMenuDisplay();
            FloatingInGameDisplay.AllDisplays.Add(Instance);
            FloatingInGameDisplay.ContextMenuDisplays.Add(Instance);
        }

        protected override void OnShow_Subclass()
        {
			ContextMenuWindow.Instance.ShouldDrawDestination = true;
			// Reset on every show, so Execute uses a point picked during this showing rather than
			// one left over from an earlier menu.
			ContextMenuWindow.Instance.DestinationPoint = ZenmevelPoint.Create(0, 0);

			Game.Instance.SetMoveFlagsFromSelectedShips(out isGroupMove, out isFormationMove, out isAttackMove, out isFreeRoamingDefenderMove);

			// Set Destination
			AddTextLine(Language.Current.GetValue("ContextMenu_SetDestination"), false, delegate(MouseButtons Buttons)
			{
				if (Buttons == MouseButtons.Left)
				{
					ContextMenuWindow.Instance.SettingDestination = true;

					// While this capture is set, a left mouse-down stores the world point and a
					// right mouse-down cancels. Both end the capture and clear SettingDestination.
					// Every other event also returns true and leaves the capture in place.
					FloatingInGameDisplay.CaptureOtherClickDelegate = delegate(ZenmevelPoint CursorScreenPoint, ZenmevelPoint CursorWorldPoint, System.Windows.Forms.MouseButtons ClickedButtons, bool IsMouseDown, bool IsMouseUp, bool IsMouseMove)
					{
						if (IsMouseDown)
						{
							if (ClickedButtons == MouseButtons.Left)
							{
								ContextMenuWindow.Instance.DestinationPoint = CursorWorldPoint;
								ContextMenuWindow.Instance.SettingDestination = false;
								FloatingInGameDisplay.CaptureOtherClickDelegate = null;
								return true;
							}
							else if (ClickedButtons == MouseButtons.Right)
							{
								ContextMenuWindow.Instance.SettingDestination = false;
								FloatingInGameDisplay.CaptureOtherClickDelegate = null;
								return true;
							}
						}
						return true;
					};
				}
				return null;
			});

			// Group Move
			AddTextLine((isGroupMove ? "*" : "") + Language.Current.GetValue("ContextMenu_GroupMove"), false, delegate(MouseButtons Buttons)
			{
				if (Buttons == MouseButtons.Left)
				{
					isGroupMove = !isGroupMove;
				}
				// The leading star marks an active option, and the rebuilt label is returned after
				// each toggle.
				return (isGroupMove ? "*" : "") + Language.Current.GetValue("ContextMenu_GroupMove");
			});

			// Formation Move
			AddTextLine((isFormationMove ? "*" : "") + Language.Current.GetValue("ContextMenu_FormationMove"), false, delegate(MouseButtons Buttons)
			{
				if (Buttons == MouseButtons.Left)
				{
					isFormationMove = !isFormationMove;
				}
				return (isFormationMove ? "*" : "") + Language.Current.GetValue("ContextMenu_FormationMove");
			});

			AddTextLine(Language.Current.GetValue(isFreeRoamingDefenderMove ? "ContextMenu_FreeRoamingDefenderMove" : (isAttackMove ? "ContextMenu_AttackMove" : "ContextMenu_FireWhileMoving")), false, delegate(MouseButtons Buttons)
			{
				if (Buttons == MouseButtons.Left)
				{
					// Left clicks cycle the stance: fire-while-moving, then attack, then
					// free-roaming defender, then back to fire-while-moving. For example, with
					// attack on, one click sets isAttackMove false and isFreeRoamingDefenderMove
					// true.
					if (!isAttackMove && !isFreeRoamingDefenderMove)
					{
						isAttackMove = true;
						isFreeRoamingDefenderMove = false;
					}
					else if (isAttackMove)
					{
						isAttackMove = false;
						isFreeRoamingDefenderMove = true;
					}
					else if (isFreeRoamingDefenderMove)
					{
						isAttackMove = false;
						isFreeRoamingDefenderMove = false;
					}
				}
				return Language.Current.GetValue(isFreeRoamingDefenderMove ? "ContextMenu_FreeRoamingDefenderMove" : (isAttackMove ? "ContextMenu_AttackMove" : "ContextMenu_FireWhileMoving"));
			});

            // Queued Move
            AddTextLine((isQueuedMove ? "*" : "") + Language.Current.GetValue("ContextMenu_QueuedMove"), false, delegate(MouseButtons Buttons)
            {
                if (Buttons == MouseButtons.Left)
                {
                    isQueuedMove = !isQueuedMove;
                }
                return (isQueuedMove ? "*" : "") + Language.Current.GetValue("ContextMenu_QueuedMove");
            });

			// Move
			AddTextLine(Language.Current.GetValue("ContextMenu_Execute"), false, delegate(MouseButtons Buttons)
			{
				if (Buttons == MouseButtons.Left)
				{
					// Nothing is sent while Mat.IsPointEmpty reports the destination as empty.
					if (Mat.IsPointEmpty(ContextMenuWindow.Instance.DestinationPoint))
						return null;

					System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    int groupMoveFirstObjectNumber = 0;
					// Fills sb with the selected ships' object numbers separated by commas, and
					// may set the first object number for a group move.
					Game.Instance.GetSelectedShipsAsCommaDelimitedFGObjectNumberList(sb, ref groupMoveFirstObjectNumber, false, false);
					if (!isGroupMove)
					{
						// A value of zero is passed when group move is off, even if the selection
						// produced a number.
						groupMoveFirstObjectNumber = 0;
					}
					// With no ships selected, sb stays empty and no command is requested.
					if (sb.Length > 0)
					{
						GameCommand command;
						// Both commands get the same stance value from the same precedence as the
						// label: free-roaming defender first, then attack, then fire-while-moving.
						// Queued is passed as 1 or 0.
						if (isFormationMove)
						{
							command = GameCommand.Create(GameCommandType.SetFormation, false);
							command.Fill(sb, ContextMenuWindow.Instance.DestinationPoint.X, ContextMenuWindow.Instance.DestinationPoint.Y, isFreeRoamingDefenderMove ? FormationEndOrderStance.FreeRoamingDefender : (isAttackMove ? FormationEndOrderStance.Attack : FormationEndOrderStance.FireWhileMoving), isQueuedMove ? 1 : 0, groupMoveFirstObjectNumber, isFormationMove ? 1 : 0);
						}
						else
						{
							command = GameCommand.Create(GameCommandType.SetMoveDestination, false);
							command.Fill(sb, ContextMenuWindow.Instance.DestinationPoint.X, ContextMenuWindow.Instance.DestinationPoint.Y, isFreeRoamingDefenderMove ? FormationEndOrderStance.FreeRoamingDefender : (isAttackMove ? FormationEndOrderStance.Attack : FormationEndOrderStance.FireWhileMoving), isQueuedMove ? 1 : 0, groupMoveFirstObjectNumber);
						}
						Game.Instance.RequestGameCommand(command);
					}
				}
				return null;
			});

            // Back Button
            AddTextLine(Language.Current.GetValue("ContextMenu_Back"), false, delegate(MouseButtons Buttons)
            {
                if (Buttons == MouseButtons.Left)
                {
                    // Returns to the main context menu, whose hide step turns destination drawing
                    // off.
                    SwitchToDisplay(ContextMenuWindow.Instance);
                }
                return null;
            });
        }

		protected override void OnHide_Subclass()
		{
			ContextMenuWindow.Instance.ShouldDrawDestination = false;
		}
    }
}
