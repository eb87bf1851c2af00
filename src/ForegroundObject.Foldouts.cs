/*
 * Keeps one foldout of the configured type per other human player on this object's planet. It
 * indexes the planet's existing foldouts by owner number and marks duplicates for removal. It then
 * buys missing ones for other humans and removes those owned by the capturing player or any
 * non-human.
 */
using System;

public partial class ForegroundObject {
    private void EnsureOneFoldoutPerHumanPlayerForCapturable() {
        // Nothing happens when an AI owns this object or no foldout type is configured.
        if ( this == null || CurrentPlanet == null || Player == null ||
             Player.Type == PlayerType.AI ||
             UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured == ForegroundObjectType.None )
            return;
        // The array is a shared field, so it is cleared first; every player number must be below
        // its length.
        for ( int i = 0; i < workingPlayerHasThisFoldoutOnThisPlanet.Length; i++ ) workingPlayerHasThisFoldoutOnThisPlanet[i] = null;
        foreach ( ForegroundObject obj in CurrentPlanet.FgFoldouts ) {
            if ( obj.Type == this.UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured ) {
                // The first foldout found for a player is kept, and any later one is marked for
                // removal.
                if ( workingPlayerHasThisFoldoutOnThisPlanet[obj.PlayerNumber] == null ) {
                    workingPlayerHasThisFoldoutOnThisPlanet[obj.PlayerNumber] = obj;
                } else {
                    //we're in a bad state
                    obj.SetToBeRemoved( true, false );
                }
            }
        }
        foreach ( Player p in Game.Instance.players ) {
            if ( p.Number != PlayerNumber && p.Type == PlayerType.Player && workingPlayerHasThisFoldoutOnThisPlanet[p.Number] == null ) {
                //create
                Cheats.BuyShip( UnitData.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured, p.Number, CurrentPlanet.PlanetNumber, this.LocationCenter );
            } else if ( p.Number == PlayerNumber || p.Type != PlayerType.Player ) {
                //delete for the capturing player or for any AI
                if ( workingPlayerHasThisFoldoutOnThisPlanet[p.Number] != null )
                    workingPlayerHasThisFoldoutOnThisPlanet[p.Number].SetToBeRemoved( true, false );
            }
        }
        // Cleared again so the field holds no object references between calls.
        for ( int i = 0; i < workingPlayerHasThisFoldoutOnThisPlanet.Length; i++ ) workingPlayerHasThisFoldoutOnThisPlanet[i] = null;
    }
}
