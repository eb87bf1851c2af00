/*
 * Shows recent local messages from ZenmevelGUIManager.LocalMessages as a list of text lines near
 * the top-right corner. PerformPreGUILogic rebuilds the static messageTextLines list each frame,
 * giving each message a 10-second lifetime the first time it is seen and keeping only the
 * unexpired ones. SubclassPreRender then sizes and places the window from that list and hands the
 * list to buttonSet. Expired messages stay in LocalMessages and are simply not shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessagesWindow : AbstractZenmevelWindow
{
	private ZenmevelButtonTextlineSet buttonSet;

	private static readonly List<TextLine> messageTextLines = new List<TextLine>();

	public static MessagesWindow Instance = new MessagesWindow();

	private MessagesWindow()
		: base(WindowOrderTier.Bottom)
	{
		base.IsPaletteStyleWindow = true;
		base.AllowsDragging = false;
	}

	protected override void SubclassReinitializeForNewGame()
	{
		messageTextLines.Clear();
	}

	protected override void SubclassInit()
	{
		buttonSet = AddButtonTextlineSet(300, 115, null, delegate(TextLine Item, bool IsDoubleClick)
		{
			if (!(Game.Instance == null))
			{
				// A click has an effect only during a tutorial, and only on a line whose
				// Descriptor equals the literal checked here; that click forwards to the
				// tutorial's enter-key handler.
				if (Game.Instance.CurrentTutorial != null && Item.Descriptor == "E")
				{
					Game.Instance.CurrentTutorial.OnEnterKeyPressed();
				}
			}
		}, delegate(TextLine Item)
		{
			ZenmevelGUIContent nextFree = ZenmevelGUIContent.GetNextFree();
			nextFree.Text = Item.DrawnText + Item.AddedText;
			nextFree.TextMainColor = Item.InnerColor;
			nextFree.TextFont = Item.DrawnFontType;
			return nextFree;
		});
		buttonSet.SetItemMouseoverDelegate(delegate(TextLine Item)
		{
			ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.DrawnText + Item.AddedText, TooltipLinePriorityType.Normal);
		});
		buttonSet.AlwaysShowScrollbar = false;
		buttonSet.CenterTextHorizontally = false;
		buttonSet.SetGetGUIStyleForItemDelegate((TextLine a) => MainCameraLogic.Instance.CurrentSkin.customStyles[Game.STYLE_CUSTOM_BUTTON]);
		SetFromControls();
	}

	public void ResetScrollPosition()
	{
		if (buttonSet != null)
		{
			buttonSet.ResetScrollPosition();
		}
	}

	public override void PerformPreGUILogic()
	{
		if (Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() || Game.Instance.ActiveKeyBinds[(int)KeyBind.HideAllShipTextPopups])
		{
			base.ShouldBeDrawnNextGUIFrame = false;
			return;
		}
		// In the galaxy view with no tutorial, an already hidden window stays hidden and the list
		// is left untouched. A visible one falls through, gets an empty list, and is hidden below.
		if (Game.Instance.ShowGalaxyView && !base.ShouldBeDrawnNextGUIFrame && Game.Instance.CurrentTutorial == null)
		{
			return;
		}
		messageTextLines.Clear();
		_ = Game.Instance.players[Game.Instance.LocalPlayerNumber];
		if (!Game.Instance.ShowGalaxyView || Game.Instance.CurrentTutorial != null)
		{
			if (Game.Instance.IsHUDEnabled)
			{
				DateTime now = DateTime.Now;
				foreach (TextLine localMessage in ZenmevelGUIManager.Instance.LocalMessages)
				{
					if (localMessage.IsNew)
					{
						localMessage.IsNew = false;
					}
					// The 10-second lifetime starts on the first frame a message is processed
					// here.
					if (!localMessage.IsDisplayUntilSet)
					{
						localMessage.DisplayUntil = DateTime.Now.AddSeconds(10.0);
						localMessage.IsDisplayUntilSet = true;
					}
				}
				for (int n = 0; n < ZenmevelGUIManager.Instance.LocalMessages.Count; n++)
				{
					TextLine textLine = ZenmevelGUIManager.Instance.LocalMessages[n];
					if (!(textLine.DisplayUntil < now))
					{
						if (Game.Instance.DebugOutputOn)
						{
							// With debug output on, two spaces, the rounded seconds left and the
							// flag are appended; 7.6 seconds left gives 8,True.
							textLine.AddedText = "  " + Math.Round((textLine.DisplayUntil - now).TotalSeconds, 0) + "," + textLine.IsDisplayUntilSet;
						}
						else
						{
							textLine.AddedText = string.Empty;
						}
						messageTextLines.Add(textLine);
					}
				}
			}
		}
		if (messageTextLines.Count == 0)
		{
			base.ShouldBeDrawnNextGUIFrame = false;
		}
		else
		{
			base.ShouldBeDrawnNextGUIFrame = true;
		}
	}

	protected override bool SubclassPreRender()
	{
		// Height follows the items but is capped at 115 pixels, the height the set was created
		// with.
		float height = buttonSet.GetTotalHeightOfItems();
		if (height > 115f)
		{
			height = 115f;
		}
		buttonSet.SetHeight(height);
		int widestLineWidth = 100;
		foreach (TextLine messageTextLine in messageTextLines)
		{
			messageTextLine.SetLastActualWidth();
			// Widths of 10000 or more are ignored, and the minimum width is 100. Then 25 pixels
			// are added, so a widest line of 240 gives a set width of 265.
			if (messageTextLine.LastActualWidth < 10000 && messageTextLine.LastActualWidth > widestLineWidth)
			{
				widestLineWidth = messageTextLine.LastActualWidth;
			}
		}
		buttonSet.SetWidth(widestLineWidth + 20 + 5);
		SetFromControls();
		// The right edge is 10 pixels from the screen edge, and the bottom sits 15 pixels above y
		// = 190. For example, a window 100 tall is placed at y = 75.
		SetPosition(Game.Instance.ActualWidth - base.Bounds.width - 10f, 190f - base.Bounds.height - 15f);
		buttonSet.SetItems(messageTextLines);
		return true;
	}
}
