/*
 * Places each non-obstacle planet's energy capsules, wormholes, crystal deposits and decorative
 * debris, replaying the same layout from MapRandomSeed, and handles sound playback and multiplayer
 * messages for the Game form. PopulateJunk runs two loops over the planets. The first places
 * capsules, their debris and one wormhole per link. The second places deposits and rocks, spacing
 * them from what the first loop left on each planet, then may call itself once more for extra
 * capsules and deposits. The sound helpers find sound groups by file name. The network handlers
 * update the shared players array, answer server requests, and split encoded client messages into
 * a type and a payload.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Media;
using AIWar.Windows;

namespace AIWar
{
    public partial class Game : System.Windows.Forms.Form
    {
        /// <summary>
        /// CallNumber should be 1 if not called recursively, higher otherwise
        /// </summary>
        public void PopulateJunk(bool PopulateMinor, int CallNumber)
        {
            // Three generators share one seed but draw separately. control_random sets counts and
            // positions, and major_debris_random is drawn only for scenic debris and the final
            // shuffle. Because of this, turning PopulateMinor off does not move any capsule,
            // wormhole or deposit.
            int numberOfHomePlayers = Options.OriginalStartingHumanPlayers;
            MersenneTwister control_random = new MersenneTwister(MapRandomSeed);
            MersenneTwister major_debris_random = new MersenneTwister(MapRandomSeed);
            MersenneTwister minor_debris_random = new MersenneTwister(MapRandomSeed);
            int capsuleNum;
            int crystalNum;
            int depositNum;
            int debrisType;
            int minDist;
            ZenmevelPoint majorJunk;
            ZenmevelPoint minorJunk;
            OtherObject o;
            // Counts down once per non-obstacle planet in the first loop.
            int totalPlanetsToDo = planets.Count;
            FInt debrisRotation = Mat.Zero;
            bool needsRetry = false;
            int tryNumber = 0;
            int dist;
            bool isHome = false;
            // Holds the objects already placed on the current planet so later placements can keep
            // their distance. It is cleared at the start of each planet.
            List<OtherObject> placedJunk = new List<OtherObject>();

            foreach (Planet p in planets)
            {
                if (p.IsObstacle) continue;
                isHome = p.WasOriginallyHomePlanet;
                // Reset per planet, so spacing checks only compare objects on the same planet.
                placedJunk.Clear();
                //generate energy capsule piles
                if (CallNumber > 1)
                    capsuleNum = minor_debris_random.Next(0, numberOfHomePlayers);
                else if (isHome)
                    capsuleNum = control_random.Next(4, 10);
                else
                {
                    // With more than one starting human player, non-home planets get extra
                    // capsules that scale with the player count.
                    capsuleNum = control_random.Next(0, 5);
                    if (numberOfHomePlayers > 1)
                        capsuleNum += minor_debris_random.Next(0, numberOfHomePlayers);
                }
                for (int j = 0; j < capsuleNum; j++)
                {
                    // The capsule's anchor point lies in a ring between 6000 and 45000 units from
                    // the planet centre. Its debris scatters around this anchor.
                    majorJunk = Mat.GetRandomPointFromCircleCenter(control_random, ZenmevelPoint.Create(0, 0), 6000, 45000);

                    crystalNum = control_random.Next(20, 150);
                    // The scatter radius grows with the debris count. For example, 100 crystals
                    // times a multiplier of 10 gives a radius of 1000 around the anchor.
                    int minorRadius = crystalNum * control_random.Next(5, 20);
                    minorJunk = Mat.GetRandomPointFromCircleCenter(control_random, majorJunk, 0, minorRadius);
                    minorJunk.X -= 16;
                    minorJunk.Y -= 16;

                    // This rotation is not applied to the capsule, but the draw still advances
                    // control_random. Removing it would shift every later control_random value and
                    // change the map produced by the same seed.
                    debrisRotation = Mat.DegreesToRadiansF(control_random.Next(0, 360));

                    // Only capsules go into placedJunk here. Scenic debris is not tracked for
                    // spacing.
                    o = DatabaseContent.GetNewReusableObject(minorJunk.X, minorJunk.Y, p, ForegroundObjectType.EnergyCapsule);
                    placedJunk.Add(o);

                    //generate scenic trash
                    if (PopulateMinor)
                        for (int k = 0; k < crystalNum; k++)
                        {
                            // The type name is built as "Junk" plus the number. Enum.Parse throws
                            // if ForegroundObjectType has no member for any number this draw can
                            // return.
                            debrisType = major_debris_random.Next(1, 39); //Originally 1:16 when it was just crystals.  16 is now the first non-crystal.  

                            minorJunk = Mat.GetRandomPointFromCircleCenter(major_debris_random, majorJunk, 0, minorRadius);

                            debrisRotation = Mat.DegreesToRadiansF(major_debris_random.Next(0, 360));

                            o = DatabaseContent.GetNewReusableObject(minorJunk.X, minorJunk.Y, p, (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), "Junk" + debrisType));
                            o.Rotation = debrisRotation;

                        }
                }

                //place one wormhole per linked planet, kept apart from the other wormholes
                if (CallNumber <= 1)
                    foreach (Planet neighbor in p.LinkedPlanets)
                    {
                        needsRetry = true;
                        majorJunk = ZenmevelPoint.Create(0, 0);
                        tryNumber = 0;
                        while (needsRetry)
                        {
                            // Wormholes go in a ring between 15000 and 35000 units from the
                            // centre. A point is redrawn until it is far enough from every object
                            // placed so far on this planet.
                            majorJunk = Mat.GetRandomPointFromCircleCenter(control_random, ZenmevelPoint.Create(0, 0), 15000, 35000);
                            tryNumber++;

                            needsRetry = false;
                            foreach (OtherObject other in placedJunk)
                            {
                                // Other wormholes need a large gap, and capsules need only 200.
                                // The wormhole gap shrinks as tries mount: 12000 for tries 1–2,
                                // 6000 for 3–4, 1200 for 5–9, and 600 after that, so crowded
                                // planets need fewer redraws.
                                minDist = other.Type == ForegroundObjectType.Wormhole ? tryNumber < 3 ? 12000 : tryNumber < 5 ? 6000 : tryNumber < 10 ? 1200 : 600 : 200;
                                dist = Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, majorJunk);
                                if (dist < minDist)
                                {
                                    needsRetry = true;
                                    break;
                                }
                            }
                        }
                        
                        o = DatabaseContent.GetNewReusableObject(majorJunk.X, majorJunk.Y, p, ForegroundObjectType.Wormhole);
                        // The wormhole on this planet leads to the linked neighbour, so every link
                        // gets its own exit point.
                        o.WormholeEndpoint = neighbor;
                        placedJunk.Add(o);
                    }
                totalPlanetsToDo--;
                // Pumps the Windows message queue between planets so the form keeps repainting
                // during long generation.
                Application.DoEvents(); //pump the updates etc now and then!
            }

            //generate crystal deposits
            foreach (Planet p in planets)
            {
                if (p.IsObstacle) continue;
                isHome = p.WasOriginallyHomePlanet;
                placedJunk.Clear();
                // Seeds the spacing list with the wormholes and capsules the first loop created on
                // this planet, so deposits keep clear of them.
                foreach (OtherObject wormhole in p.FgWormholes) placedJunk.Add(wormhole);
                foreach (OtherObject capsule in p.FgEnergyCapsules) placedJunk.Add(capsule);
                if (CallNumber > 1)
                    depositNum = minor_debris_random.Next(0, numberOfHomePlayers);
                else if (isHome)
                {
                    // Home planets get more deposits when they have fewer capsules. For example, 7
                    // capsules gives a base of 5, so the draw starts at 5.
                    depositNum = 12 - p.FgEnergyCapsules.Count;
                    depositNum = control_random.Next(depositNum, depositNum + 2);
                    // Keeps a floor of two deposits on a home planet. For example, 11 capsules
                    // gives a base of 1, and any draw below 2 is raised to 2.
                    if (depositNum < 2) depositNum = 2;
                }
                else
                {
                    depositNum = control_random.Next(0, 5);
                    if (numberOfHomePlayers > 1)
                        depositNum += minor_debris_random.Next(0, numberOfHomePlayers);
                }
                for (int j = 0; j < depositNum; j++)
                {
                    needsRetry = true;
                    majorJunk = ZenmevelPoint.Create(0, 0);
                    tryNumber = 0;
                    while (needsRetry)
                    {
                        // Deposits go in a ring between 25000 and 50000 units from the centre,
                        // outside most capsule and wormhole positions.
                        majorJunk = Mat.GetRandomPointFromCircleCenter(control_random, ZenmevelPoint.Create(0, 0), 25000, 25000+25000);
                        tryNumber++;

                        needsRetry = false;
                        foreach (OtherObject other in placedJunk)
                        {
                            // Unlike the wormhole rule, every kind of existing object gets the
                            // same gap here: 6000, then 3000, 1200 and finally 600 as tries
                            // increase.
                            minDist = tryNumber < 3 ? 6000 : tryNumber < 5 ? 3000 : tryNumber < 10 ? 1200 : 600;
                            dist = Mat.ApproxDistanceBetweenPointsFast(other.LocationCenter, majorJunk);
                            if (dist < minDist)
                            {
                                needsRetry = true;
                                break;
                            }
                        }
                    }

                    crystalNum = control_random.Next(20, 50);
                    // Deposit debris scatters more tightly than capsule debris. For example, 40
                    // rocks times 4 gives a radius of 160.
                    int minorRadius = crystalNum * control_random.Next(3, 6); 
                    minorJunk = majorJunk;
                    // The deposit itself sits at the anchor shifted by 8 on each axis. Its rocks
                    // scatter around the unshifted anchor.
                    minorJunk.X -= 8;
                    minorJunk.Y -= 8;

                    o = DatabaseContent.GetNewReusableObject(minorJunk.X, minorJunk.Y, p, ForegroundObjectType.CrystalDeposit);
                    placedJunk.Add(o);

                    //generate scenic trash
                    if (PopulateMinor)
                        for (int k = 0; k < crystalNum; k++)
                        {
                            // Builds names "Rock" plus the number, so every number this draw can
                            // return must name a ForegroundObjectType member.
                            debrisType = major_debris_random.Next(1, 13); 

                            minorJunk = Mat.GetRandomPointFromCircleCenter(major_debris_random, majorJunk, 0, minorRadius);

                            debrisRotation = Mat.DegreesToRadiansF(major_debris_random.Next(0, 360));

                            o = DatabaseContent.GetNewReusableObject(minorJunk.X, minorJunk.Y, p, (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), "Rock" + debrisType));
                            o.Rotation = debrisRotation;

                        }
                }


                Application.DoEvents();
            }

            {
              
                // The extra pass runs only from the first call with scenic debris on. Because the
                // recursive call passes CallNumber 2, it cannot recurse again.
                if (PopulateMinor && CallNumber == 1)
                {
                    List<Planet> scrambled;
                    scrambled = new List<Planet>();
                    foreach (Planet p in planets)
                    {
                        if (p.IsObstacle)
                            continue;
                        scrambled.Add(p);
                    }
                    // Shuffling advances major_debris_random. The recursive call builds fresh
                    // generators from MapRandomSeed, so its draws start again from the beginning
                    // of the seed's sequence.
                    Configuration.Randomize(scrambled, major_debris_random);
                    Configuration.Randomize(scrambled, major_debris_random);
                    Configuration.Randomize(scrambled, major_debris_random);
                    Configuration.Randomize(scrambled, major_debris_random);

                    // Only maps that started with three or more human players get the extra
                    // capsules and deposits.
                    if (CallNumber < 2 && numberOfHomePlayers >= 3)
                        PopulateJunk(PopulateMinor, CallNumber + 1);
                }
            }
        }

        #region Various sound methods
        public void PlaySound(string Filename, SoundType Type)
        {
            // An empty file name means "no sound" and returns quietly. Names that are not empty
            // must exist in sounds, or a localized exception is thrown.
            if (Filename == "") return;
            if (GameSettings.DisableSound) return;
            // Sound is also suppressed while the unit relative chart is being exported, even when
            // sound is enabled.
            if (IsExportingUnitRelativeChart) return;

            if (sounds.ContainsKey(Filename))
            {
                sounds[Filename].Play(Type);
                return;
            }
            else
            {
                throw new Exception(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'");
            }
        }

        public void PlaySoundIfNotPlaying(string Filename, SoundType Type)
        {
            if (Filename == "") return;
            if (GameSettings.DisableSound) return;
            if (IsExportingUnitRelativeChart) return;

            if (sounds.ContainsKey(Filename))
            {
                // Plays through the same GameSoundGroup.Play call as PlaySound.
                GameSoundGroup sg = sounds[Filename];
                sg.Play(Type);
                return;
            }
            else
            {
                throw new Exception(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'");
            }
        }

        public void StopSound(string Filename)
        {
            // Unlike the play methods, stopping ignores DisableSound and chart export, so a sound
            // can still be stopped after sound is turned off.
            if (Filename == "") return;

            if (sounds.ContainsKey(Filename))
            {
                sounds[Filename].Stop();
                // Rewinds after stopping so the next Play starts from the beginning.
                sounds[Filename].ResetToStart();
                return;
            }
            else
            {
                throw new Exception(Language.Current.GetValue("CouldNotFindSound") + " '" + Filename + "'");
            }
        }
        #endregion

        public void ServerHasDisconnectedClient(int PlayerNumber, int ConnectionIndex)
        {
            switch (RunStatus)
            {
                // In the pre-game screen a dropped client's slot is reset and the change is sent
                // out. Negative player numbers are ignored.
                case RunStatus.GameStart:
                    if (PlayerNumber < 0) return;
                    Player p = players[PlayerNumber];
                    //we reset this players settings, this is here to override manual changes made through the interface
                    p.Reset(true);
                    SendPlayerUpdate(PlayerNumber, -1, true);
                    break;
                // Running and paused games leave the player's state as it is.
                case RunStatus.Running:
                case RunStatus.Paused:
                    break;
                default:
                    //just so the game will continue normally.  The humans aren't critically necessary, so we want this.
                    players[PlayerNumber].IsConnected = false;
                    return;
            }
        }
        #region Public client server methods
        public string GetPlayerName(int PlayerNumber)
        {
            return players[PlayerNumber].Name;
        }


        /// <summary>
        /// Decides whether losing the server connection should throw the user back to the start
        /// screen, and cleans up if so.
        /// </summary>
        public void ClientDisconnectedFromServer(string Message)
        {
            DisconnectedFromServer = true;
            //if we were in the loading or no progress made screen or hadn't started at all, return to start game
            bool returnToStart = false;

            switch (RunStatus)
            {
                case RunStatus.GameStart:
                    returnToStart = true;
                    break;
                case RunStatus.Running:
                case RunStatus.Paused:
                    // A running game is abandoned only if the loop is frozen or no turn has yet
                    // been completed.
                    if (FreezeGameLoop || ConsecutiveTurnCount <= 0)
                        returnToStart = true;
                    break;
            }
            if (returnToStart)
            {
                FreezeGameLoop = false; //Just in case a save is happening in there.  Might not be necessary, but this can't hurt.
                // Clears the game before showing the start screen so no stale state survives into
                // the next session.
                ClearEntireGame(true, true);

                HideAllWindows();
                StartGame.Instance.Show();
                // Lets the start screen paint before the modeless popup appears over it.
                Application.DoEvents();

                Game.Instance.ShowModelessPopup(Language.Current.GetValue("ConnectionFailedT"),
                    Language.Current.GetValue("ConnectionFailed1") + Environment.NewLine + Message);
            }
        }


        /// <summary>
        /// Handles a message the server received from a player.
        /// NOTE: THIS IS INVOKED!  I am not positive if it can cross thread boundaries safely!
        /// </summary>
        public void ServerReceivingData(int ConnectionIndex, int FromPlayerNumber, NetworkMessageType Type, string Message)
        {
            try
            {
                // Any message from a valid player number marks that player as connected, whatever
                // the message type.
                if (FromPlayerNumber >= 0 && FromPlayerNumber < players.Length)
                {
                    players[FromPlayerNumber].IsConnected = true;
                }

                switch (Type)
                {
                    case NetworkMessageType.S_PlanetControlChangeRequest:
                        // The payload is "planetNumber|newController". The change is refused when
                        // the planet is held by a different player, since a negative controller
                        // means unclaimed.
                        string[] data = Message.Split(new char[] { '|' });
                        Planet p = planets[Convert.ToInt32(data[0])];
                        if (p.ControllingPlayer != FromPlayerNumber && p.ControllingPlayer >= 0) return; // Cannot do that!
                        SendPlanetControlChangeNotice(Convert.ToInt32(data[0]), Convert.ToInt32(data[1]));
                        break;
                    case NetworkMessageType.S_TurnStarting:
                        // The payload is "score|turn|gzipped commands|trial flag". Field 2 holds
                        // newline-separated command state strings and may be empty.
                        string[] dataSplit = Message.Split(new char[] { '|' });
                        if (dataSplit[2] != "")
                        {
                            string decomp = Compressor.DecompressStringGZip(dataSplit[2]);
                            string[] spl = decomp.Split(new char[] { '\n' });
                            foreach (string s in spl)
                            {
                                GameCommand c = GameCommand.CreateFromStateString(s);
                                if (c == null || c.Data == null) continue;
                                switch (c.Type)
                                {
                                    case GameCommandType.PlaceNewShip:
                                    case GameCommandType.BuyUnits:
                                    case GameCommandType.AIBuyShip:
                                    case GameCommandType.RebuildShip:
                                    case GameCommandType.ReclaimUnits:
                                    case GameCommandType.AllocateFgObjectNumber:
                                    case GameCommandType.MetamorphoseUnit:
                                    case GameCommandType.ReplicateUnit:
                                    case GameCommandType.AutoCreateUnitInside:
                                    case GameCommandType.AutoCreateDroneForHybridHive:
                                    case GameCommandType.AIReplaceModule:
                                    case GameCommandType.AICreateBarracks:
                                        // For commands that create objects, the server overwrites
                                        // the sender's object number with its own next number.
                                        // Object numbers are therefore handed out centrally, in
                                        // the order the server handles the commands.
                                        c.Data[0] = GetNextFGObjectNumber().ToString();
                                        break;
                                    case GameCommandType.GiveUnits:
                                    case GameCommandType.AutoCreateUnitOutside:
                                        int num2 = c.GetInt(0);
                                        // A value of -1 or more asks for one number. A smaller
                                        // value is a negative count: -3 loops with k at 0, -1 and
                                        // -2 and writes three numbers joined by commas, such as
                                        // "101,102,103".
                                        if (num2 >= -1) { c.Data[0] = GetNextFGObjectNumber().ToString(); break; }
                                        StringBuilder builder = new StringBuilder();
                                        bool first = true;
                                        for (int k = 0; k > num2; k--)
                                        {
                                            if (first) first = false;
                                            else { builder.Append(","); }
                                            builder.Append(GetNextFGObjectNumber());
                                        }
                                        c.Data[0] = builder.ToString();
                                        break;
                                }
                                // Queued for the server's own processing, with object numbers
                                // already rewritten.
                                ServerCommands.Add(c);
                            }
                        }

                        Player pVar = players[FromPlayerNumber];
                        pVar.LastScoreString = dataSplit[0];
                        int num3 = Convert.ToInt32(dataSplit[1]);
                        // The last started turn only moves forward, so an older turn message
                        // arriving late cannot move it back.
                        if (num3 > pVar.LastStartedTurn) pVar.LastStartedTurn = num3;
                        pVar.IsLastStartedTurnSet = true;
                        pVar.IsTrialPlayer = Convert.ToBoolean(dataSplit[3]);
                        break;
                    
                    case NetworkMessageType.S_RequestFullSync:
                        // We always start syncing the next turn, not the one currently loading
                        if (ConsecutiveTurnCount > 0)
                        {
                            // Passes -1 once turns are under way, or the requester's number before
                            // the first turn.
                            DoFullSync(false, false, true, false, -1);
                        }
                        else
                        {
                            DoFullSync(false, false, true, false, FromPlayerNumber);
                        }
                        ResetLatency();
                        break;
                    case NetworkMessageType.S_LobbyPlayerInit:
                        // The payload is "color|name|trial flag|expansions", where expansions are
                        // dash-separated ids such as "1-3".
                        string[] playerData = Message.Split(new char[] { '|' }); ;
                        players[FromPlayerNumber].Color = Convert.ToInt32(playerData[0]);
                        players[FromPlayerNumber].Name = playerData[1];
                        players[FromPlayerNumber].IsTrialPlayer = Convert.ToBoolean(playerData[2]);

                        string availableExpansions = playerData[3];
                        // Cleared first so expansions from a previous init do not linger.
                        players[FromPlayerNumber].AvailableExpansions.Clear();
                        if (availableExpansions.Length > 0)
                        {
                            string[] packId = availableExpansions.Split(new char[] { '-' });
                            foreach (string s in packId)
                            {
                                players[FromPlayerNumber].AvailableExpansions[Convert.ToInt32(s)] = true;
                            }
                        }

                        //update the new player about the existing players
                        SendPlayerUpdate(FromPlayerNumber, -1, true);
                        //update the clients about the new player
                        for (int i = 0; i < players.Length; i++)
                        {
                            if (i == FromPlayerNumber) continue;
                            // Sends each other player's slot the new player's details.
                            SendPlayerUpdate(i, FromPlayerNumber, true);
                        }

                        //update the new player about the map
                        SendLobbyMapUpdate(Lobby.Instance.LastNumberOfPlanets, Lobby.Instance.LastMapSeed, Lobby.Instance.CurrentMapStyle, FromPlayerNumber, true);
                        break;
                    case NetworkMessageType.S_LobbyChatMessage:
                        // Send the message right back out!
                        SendLobbyChat(Message, true);
                        break;
                    case NetworkMessageType.S_ChatMessage:
                        // Send the message right back out!
                        SendIngameChat(Message, true);
                        break;
                    case NetworkMessageType.S_LobbyQueryAllPlanetControl:
                        foreach (Planet planet in planets)
                        {
                            if (planet.ControllingPlayer >= 0)
                                SendPlanetControlChangeNotice(planet.PlanetNumber, planet.ControllingPlayer);
                        }
                        break;
                    case NetworkMessageType.S_RequestSpeedChange:
                        // Requests add up as offsets until the server uses them.
                        ServerNextGameSpeedOffset += Convert.ToInt32(Message);
                        break;
                    case NetworkMessageType.S_LobbyPlayerConnecting:
                    case NetworkMessageType.S_LobbyPlayerUpdate:
                    case NetworkMessageType.S_LobbyReadinessUpdate:
                    case NetworkMessageType.S_ReportPause:
                    case NetworkMessageType.S_PingServer:
                    case NetworkMessageType.S_RequestNetworkChange:
                    case NetworkMessageType.S_LoadProgress:
                        break;
                    default:
                        DebugText = "Uknown server message type:" + Type + "|" + Message;
                        break;
                }
            }
            catch (Exception e)
            {
                DebugText = "ERROR! " + e.ToString();
                // Any failure while parsing or handling is caught here, so a malformed message
                // never propagates to the caller. It is logged with a timestamp to a text file in
                // the local application data folder.
                System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "ServerReceivingData.txt", DateTime.Now + Environment.NewLine + "-----------------------------------" + e.ToString());
            }
        }

        public string GetDiscoveryStatus(string RemotePlayerName)
        {
            if (Lobby.Instance.Visible)
                return Language.Current.GetValue("Lobby");
            // The first player whose name matches decides the result. A name that matches no
            // player reports the game as in progress.
            foreach (Player p in players)
                if (p.Name == RemotePlayerName && (p.IsBeingWaitedOn || !p.IsConnected))
                    return Language.Current.GetValue("WaitingForYou");
            return Language.Current.GetValue("InProgress");
        }

        /// <summary>
        /// This receives data in a string format, decodes its type, and then sends it to ClientReceivingData.
        /// NOTE: THIS IS INVOKED!  I am not positive if it can cross thread boundaries safely!
        /// </summary>
        public void ClientReceivingEncodedData(string EncodedMessage)
        {
            // Messages have the form "type|payload". Empty text, or text without a pipe, is
            // dropped.
            if (EncodedMessage == "" || EncodedMessage.IndexOf("|") < 0) return;

            string type = EncodedMessage.Substring(0, EncodedMessage.IndexOf("|"));
            // The split happens only at the first pipe, so "12|a|b" gives type "12" and payload
            // "a|b", and pipes inside the payload are kept.
            string message = EncodedMessage.Substring(EncodedMessage.IndexOf("|") + 1);
            NetworkMessageType messageType = NetworkMessageType.None;
            try
            {
                // The checked byte cast throws for numbers outside 0 to 255, and Convert throws
                // for text that is not a number. Either way the message is dropped silently.
                messageType = (NetworkMessageType)checked((byte)Convert.ToInt32(type));
            }
            catch
            {
                return;
            }

            ClientReceivingData(messageType, message);
        }
        #endregion

    }
}
