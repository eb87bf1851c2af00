/*
 * Keeps one foldout unit for each other human player on this object's planet when the object is
 * not AI-owned. Duplicate foldouts on the planet are marked for removal, and missing ones are
 * created through Cheats.BuyShip. Foldouts held by the owner or by non-human players are also
 * removed.
 */
using System;

namespace AIWar
{
    public partial class ForegroundObject
    {
        private void EnsureOneFoldoutPerHumanPlayerForCapturable()
        {
            if ( this == null ) return;
            if ( this.CurrentPlanet == null ) return;
            if ( this.Player == null ) return;
            if ( this.Player.Type == PlayerType.AI ) return;
            if ( UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured == ForegroundObjectType.None ) return;

            // The static scratch array is shared between calls, so it is cleared first; otherwise
            // entries left by an earlier scan would count as foldouts already present here.
            for ( int i = 0; i < ForegroundObject.workingPlayerHasThisFoldoutOnThisPlanet.Length; i++ )
                ForegroundObject.workingPlayerHasThisFoldoutOnThisPlanet[i] = null;
            foreach ( ForegroundObject fgFoldout in this.CurrentPlanet.FgFoldouts )
            {
                if ( fgFoldout.Type != UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured ) continue;
                // The first matching foldout per player number is kept, and any later one for that
                // player is marked for removal.
                if ( ForegroundObject.workingPlayerHasThisFoldoutOnThisPlanet[fgFoldout.PlayerNumber] == null )
                {
                    ForegroundObject.workingPlayerHasThisFoldoutOnThisPlanet[fgFoldout.PlayerNumber] = fgFoldout;
                }
                else
                {
                    fgFoldout.SetToBeRemoved( true, false );
                }
            }
            foreach ( Player player in Game.Instance.players )
            {
                // Each human player other than the owner who has no kept foldout gets one spawned
                // at this object's center.
                if ( player.Number != this.PlayerNumber && player.Type == PlayerType.Player &&
                        ForegroundObject.workingPlayerHasThisFoldoutOnThisPlanet[player.Number] == null )
                {
                    Cheats.BuyShip( UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured, player.Number, this.CurrentPlanet.PlanetNumber, this.LocationCenter );
                }
                else if ( player.Number == this.PlayerNumber || player.Type != PlayerType.Player )
                {
                    // Neither the owner nor a non-human player should hold a foldout, so any kept
                    // one is marked for removal.
                    if ( ForegroundObject.workingPlayerHasThisFoldoutOnThisPlanet[player.Number] != null )
                    {
                        ForegroundObject.workingPlayerHasThisFoldoutOnThisPlanet[player.Number].SetToBeRemoved( true, false );
                    }
                }
            }
        }
    }
}
