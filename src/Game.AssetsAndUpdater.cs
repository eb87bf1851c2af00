/*
 * Builds a map's scenery and loads game assets, and also checks for, downloads and hands off game
 * updates. PopulateJunk seeds three Mersenne Twister generators from the map seed and fills each
 * non-obstacle planet in two loops: energy capsules and wormholes first, then crystal deposits
 * that keep their distance from them, with optional scattered junk and rocks. Images are cached by
 * lookup name in GameImages, and sounds are looked up by file name in Sounds. The updater runs in
 * order: CheckForUpdates fills OfficialUpdates/BetaUpdates, StartUpdateProcess picks and sorts one
 * list, and repeated StartDownloadingNextUpdate calls download one zip at a time before writing a
 * list file and starting the external updater. InvokeRequired lets callers route work onto the
 * main thread.
 */
using Lidgren.Network;
using System;
using System.Collections.Generic;
using System.IO;

using System.Threading;
using UnityEngine;

using System.Linq;
using System.Xml;

using Ionic.Zip;





public partial class Game
{
    /// <summary>
    /// Places scenery on every non-obstacle planet. CallNumber 1 is the full pass; CallNumber 2 is
    /// an extra pass that only adds capsule and deposit clusters, sized by the human player count.
    /// PopulateMinor turns on the decorative junk, rocks, colours and starfields.
    /// </summary>
    public void PopulateJunk( bool PopulateMinor, int CallNumber )
    {
        int humanPlayers = Options.OriginalStartingHumanPlayers;
        // All three generators share one seed, so the same MapRandomSeed rebuilds the same layout.
        // Only minorRandom feeds the PopulateMinor work, so turning minor scenery on or off leaves
        // the mainRandom sequence, and so the major objects, unchanged.
        MersenneTwister mainRandom = new MersenneTwister( MapRandomSeed );
        MersenneTwister minorRandom = new MersenneTwister( MapRandomSeed );
        MersenneTwister playerRandom = new MersenneTwister( MapRandomSeed );
        int count, junkCount, spreadRadius, variant;
        ZenmevelPoint clusterCenter, point;
        OtherObject obj;
        FInt rotation = Mat.Zero;
        bool isBlocked = false;
        int attempts = 0;
        int minDistance;
        bool isHomePlanet = false;
        List<OtherObject> placedObjects = new List<OtherObject>();

        foreach ( Planet planet in planets )
        {
            if ( planet.IsObstacle )
                continue;

            isHomePlanet = planet.WasOriginallyHomePlanet;
            // placedObjects is reused per planet. It only ever holds this planet's objects, which
            // the spacing checks below compare against.
            placedObjects.Clear();

            // Later passes only add up to one extra cluster per human player. Home planets get a
            // larger base count. Other planets get a small random count, plus extra clusters when
            // there are several humans.
            if ( CallNumber > 1 )
                count = playerRandom.Next( 0, humanPlayers );
            else if ( isHomePlanet )
                count = mainRandom.Next( 4, 10 );
            else
            {
                count = mainRandom.Next( 0, 5 );
                if ( humanPlayers > 1 )
                    count += playerRandom.Next( 0, humanPlayers );
            }

            for ( int clusterIndex = 0; clusterIndex < count; clusterIndex++ )
            {
                // Cluster centres land 6000 to 45000 units from the planet's origin. The spread
                // radius grows with the cluster's junk count: for example 100 junk times a
                // multiplier of 10 gives a radius of 1000.
                clusterCenter = Mat.GetRandomPointFromCircleCenter( mainRandom, ZenmevelPoint.Create( 0, 0 ), 6000, 45000 );
                junkCount = mainRandom.Next( 20, 150 );
                spreadRadius = junkCount * mainRandom.Next( 5, 20 );
                point = Mat.GetRandomPointFromCircleCenter( mainRandom, clusterCenter, 0, spreadRadius );
                // The capsule's point is shifted 16 units left and up from the random point before
                // the object is created.
                point.X -= 16;
                point.Y -= 16;
                rotation = Mat.DegreesToRadiansF( (FInt)mainRandom.Next( 0, 360 ) );
                obj = DatabaseContent.GetNewReusableObject( point.X, point.Y, planet, ForegroundObjectType.EnergyCapsule );
                placedObjects.Add( obj );

                if ( PopulateMinor )
                {
                    for ( int junkIndex = 0; junkIndex < junkCount; junkIndex++ )
                    {
                        // The number picks an enum member by name, for example "Junk7". Enum.Parse
                        // throws if no member of that name exists.
                        variant = minorRandom.Next( 1, 39 );
                        point = Mat.GetRandomPointFromCircleCenter( minorRandom, clusterCenter, 0, spreadRadius );
                        rotation = Mat.DegreesToRadiansF( (FInt)minorRandom.Next( 0, 360 ) );
                        obj = DatabaseContent.GetNewReusableObject( point.X, point.Y, planet,
                            (ForegroundObjectType)Enum.Parse( typeof( ForegroundObjectType ), "Junk" + variant ) );
                        obj.RotationRadians = rotation;
                    }
                }
            }

            // Wormholes are only made on the first pass, one per linked planet, each pointing at
            // that planet through WormholeEndpoint.
            if ( CallNumber <= 1 )
            {
                foreach ( Planet linkedPlanet in planet.LinkedPlanets )
                {
                    isBlocked = true;
                    point = ZenmevelPoint.Create( 0, 0 );
                    attempts = 0;
                    // Retries random points until none is too close to an object already placed on
                    // this planet. The gap to other wormholes shrinks as attempts rise: attempts 1
                    // to 2 need 12000, 3 to 4 need 6000, 5 to 9 need 1200, and later attempts 600.
                    // Capsules always need only 200.
                    while ( isBlocked )
                    {
                        point = Mat.GetRandomPointFromCircleCenter( mainRandom, ZenmevelPoint.Create( 0, 0 ), 15000, 35000 );
                        attempts++;
                        isBlocked = false;
                        foreach ( OtherObject other in placedObjects )
                        {
                            if ( other.Type == ForegroundObjectType.Wormhole )
                                minDistance = attempts < 3 ? 12000 : attempts < 5 ? 6000 : attempts < 10 ? 1200 : 600;
                            else
                                minDistance = 200;

                            if ( Mat.ApproxDistanceBetweenPointsFast( other.LocationCenter, point, -1 ) < minDistance )
                            {
                                isBlocked = true;
                                break;
                            }
                        }
                    }
                    obj = DatabaseContent.GetNewReusableObject( point.X, point.Y, planet, ForegroundObjectType.Wormhole );
                    obj.WormholeEndpoint = linkedPlanet;
                    placedObjects.Add( obj );
                }
            }
        }

        // This second loop runs after every planet has its capsules and wormholes. It starts its
        // spacing list from the planet's wormhole and capsule lists, so deposits avoid them.
        foreach ( Planet planet in planets )
        {
            if ( planet.IsObstacle )
                continue;

            isHomePlanet = planet.WasOriginallyHomePlanet;
            placedObjects.Clear();
            foreach ( OtherObject wormhole in planet.FgWormholes )
                placedObjects.Add( wormhole );
            foreach ( OtherObject capsule in planet.FgEnergyCapsules )
                placedObjects.Add( capsule );

            if ( CallNumber > 1 )
                count = playerRandom.Next( 0, humanPlayers );
            else if ( isHomePlanet )
            {
                // Home planets get topped up towards 12 objects. With 7 capsules the base is 5,
                // and the count is drawn from Next(5, 7). With 10 or more capsules the base falls
                // to 2 or less and is clamped up to 2.
                count = 12 - planet.FgEnergyCapsules.Count;
                count = mainRandom.Next( count, count + 2 );
                if ( count < 2 )
                    count = 2;
            }
            else
            {
                count = mainRandom.Next( 0, 5 );
                if ( humanPlayers > 1 )
                    count += playerRandom.Next( 0, humanPlayers );
            }

            for ( int depositIndex = 0; depositIndex < count; depositIndex++ )
            {
                isBlocked = true;
                clusterCenter = ZenmevelPoint.Create( 0, 0 );
                attempts = 0;
                while ( isBlocked )
                {
                    // Deposits sit 25000 to 50000 units out. Every placed object, including
                    // earlier deposits, must be at least 6000 away on attempts 1 to 2, 3000 on 3
                    // to 4, 1200 on 5 to 9, then 600.
                    clusterCenter = Mat.GetRandomPointFromCircleCenter( mainRandom, ZenmevelPoint.Create( 0, 0 ), 25000, 50000 );
                    attempts++;
                    isBlocked = false;
                    foreach ( OtherObject other in placedObjects )
                    {
                        minDistance = attempts < 3 ? 6000 : attempts < 5 ? 3000 : attempts < 10 ? 1200 : 600;
                        if ( Mat.ApproxDistanceBetweenPointsFast( other.LocationCenter, clusterCenter, -1 ) < minDistance )
                        {
                            isBlocked = true;
                            break;
                        }
                    }
                }

                junkCount = mainRandom.Next( 20, 50 );
                spreadRadius = junkCount * mainRandom.Next( 3, 6 );
                point = clusterCenter;
                // Deposits use an 8-unit offset where capsules use 16. The rocks below scatter
                // around the unshifted clusterCenter.
                point.X -= 8;
                point.Y -= 8;
                obj = DatabaseContent.GetNewReusableObject( point.X, point.Y, planet, ForegroundObjectType.CrystalDeposit );
                placedObjects.Add( obj );

                if ( PopulateMinor )
                {
                    for ( int rockIndex = 0; rockIndex < junkCount; rockIndex++ )
                    {
                        // Builds names such as "Rock3". Enum.Parse throws if that member does not
                        // exist.
                        variant = minorRandom.Next( 1, 13 );
                        point = Mat.GetRandomPointFromCircleCenter( minorRandom, clusterCenter, 0, spreadRadius );
                        rotation = Mat.DegreesToRadiansF( (FInt)minorRandom.Next( 0, 360 ) );
                        obj = DatabaseContent.GetNewReusableObject( point.X, point.Y, planet,
                            (ForegroundObjectType)Enum.Parse( typeof( ForegroundObjectType ), "Rock" + variant ) );
                        obj.RotationRadians = rotation;
                    }
                }
            }
        }

        // Colour and starfield setup runs once, on the first pass with minor scenery. Only this
        // block can start the second pass, so recursion never goes deeper than CallNumber 2.
        if ( PopulateMinor && CallNumber == 1 )
        {
            List<Planet> coloredPlanets = new List<Planet>();
            foreach ( Planet planet in planets )
            {
                if ( planet.IsObstacle )
                    continue;
                coloredPlanets.Add( planet );
            }

            // Shuffles the planet order four times with minorRandom, so it depends on the map
            // seed.
            Configuration.Randomize( coloredPlanets, minorRandom );
            Configuration.Randomize( coloredPlanets, minorRandom );
            Configuration.Randomize( coloredPlanets, minorRandom );
            Configuration.Randomize( coloredPlanets, minorRandom );

            // Starfield styles are handed out in rotation from a random start, wrapping back to 1
            // after MAX_STARFIELD_INDEX. With a maximum of 10 and a start of 9, planets get 9, 10,
            // 1, 2, and so on.
            int starfieldStyle = minorRandom.Next( 1, Starfield.MAX_STARFIELD_INDEX );
            // The first planet in the shuffled order gets a random colour before the loop. Each
            // planet, that one included, then calls SetNextColor in shuffled order.
            if ( coloredPlanets.Count > 0 )
                coloredPlanets[ 0 ].SetRandomColor( minorRandom );

            foreach ( Planet planet in coloredPlanets )
            {
                planet.SetNextColor();
                planet.StarfieldStyle = starfieldStyle;
                starfieldStyle++;
                if ( starfieldStyle > Starfield.MAX_STARFIELD_INDEX )
                    starfieldStyle = 1;
            }

            Starfield.PopulateGalaxyFlavorImages();

            // The extra pass only happens with three or more human players.
            if ( CallNumber < 2 && humanPlayers >= 3 )
                PopulateJunk( PopulateMinor, CallNumber + 1 );
        }
    }

    /// <summary>
    /// True when the base game or any expansion is in trial mode. The loop starts at index 1, so
    /// entry 0 of ExpansionStatuses is never checked.
    /// </summary>
    public bool IsTrialModeLocal
    {
        get
        {
            if ( IsTrialModeBaseGame )
                return true;
            if ( ExpansionStatuses != null )
            {
                for ( int i = 1; i < ExpansionStatuses.Length; i++ )
                {
                    if ( ExpansionStatuses[ i ] == ExpansionsStatus.TrialOnly )
                        return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Widens the local check to the whole session: one trial player in players is enough to return
    /// true.
    /// </summary>
    public bool IsTrialModeEffective
    {
        get
        {
            if ( IsTrialModeLocal )
                return true;
            if ( players != null )
            {
                foreach ( Player player in players )
                {
                    if ( player.IsTrialPlayer )
                        return true;
                }
            }
            return false;
        }
    }

    public int RemainingItems
    {
        get
        {
            // Reports how many images are still waiting in LoadingGameImages.
            return LoadingGameImages.Count;
        }
    }

    public bool InvokeRequired
    {
        get
        {
            // True on any thread other than MainThread. InvokeCommand and InvokeGeneral use it to
            // decide between running now and queueing.
            return MainThread != Thread.CurrentThread;
        }
    }

    public void ProcessProducerConsumerQueue()
    {
    }

    public bool PlatformSupportsInGameResolutionChanges
    {
        get
        {
            // The platform test only ever yields true for the Windows player, the Windows editor
            // and the OS X player.
            if (!this.haveCalculated_platformSupportsInGameResolutionChanges)
            {
                if ( Application.platform == RuntimePlatform.WindowsPlayer
                  || Application.platform == RuntimePlatform.WindowsEditor
                  || Application.platform == RuntimePlatform.OSXPlayer )
                    this.platformSupportsInGameResolutionChanges = true;
                else
                    this.platformSupportsInGameResolutionChanges = false;
            }
            return this.platformSupportsInGameResolutionChanges;
        }
    }





    /// <summary>
    /// Loads an animation from "Images/&lt;FolderName&gt;" only when ImageList is empty, so a
    /// filled list is never loaded twice. It counts the PNG files and requests names 1 to N in
    /// order, so a folder with 3 PNGs loads ".../1", ".../2" and ".../3", whatever the files are
    /// actually called.
    /// </summary>
    public void FillAnimationList( List<GameImage> ImageList, string FolderName, bool LoadImmediately )
    {
        if ( ImageList.Count > 0 )
            return;
        string lookupPrefix = "Images/" + FolderName;
        string folder = Configuration.CurrentDirectory + lookupPrefix;
        if ( !Directory.Exists( folder ) )
            return;
        
        string[] files = Directory.GetFiles( folder, "*.png" );
        GameImage img;
        // Textures start at "1" not "0"
        for ( int i = 1; i <= files.Length; i++ )
        {
            img = Game.Instance.LoadImageRaw( lookupPrefix + "/" + i, LoadImmediately );

            ImageList.Add( img );
        }
    }

    /// <summary>
    /// Same as FillAnimationList, but FolderName is used as given with no "Images/" prefix.
    /// </summary>
    public void FillAnimationListRaw( List<GameImage> ImageList, string FolderName, bool LoadImmediately )
    {
        if ( ImageList.Count > 0 )
            return;
        string folder = Configuration.CurrentDirectory + FolderName;
        if ( !Directory.Exists( folder ) )
            return;
        
        string[] files = Directory.GetFiles( folder, "*.png" );
        GameImage img;
        // Textures start at "1" not "0"
        for ( int i = 1; i <= files.Length; i++ )
        {
            img = Game.Instance.LoadImageRaw( FolderName + "/" + i, LoadImmediately );

            ImageList.Add( img );
        }
    }


    public GameImage LoadImage( string TextureLookupName, bool LoadImmediately )
    {

        return LoadImage( TextureLookupName, LoadImmediately, false );
    }

    /// <summary>
    /// Returns the cached GameImage when the name is already known. In that case IsHighPriorityLoad
    /// and LoadImmediately are ignored, so a cached image is neither re-prioritised nor queued.
    /// Otherwise it creates, caches and optionally queues a new one.
    /// </summary>
    public GameImage LoadImage( string TextureLookupName, bool LoadImmediately, bool IsHighPriorityLoad )
    {
        GameImage ret;
        if ( GameImages.ContainsKey( TextureLookupName ) )
        {
            ret = GameImages[ TextureLookupName ];
            return ret;
        }
        ret = new GameImage( TextureLookupName, false );
        ret.IsHighPriorityLoad = IsHighPriorityLoad;
        GameImages[ TextureLookupName ] = ret;

        if ( LoadImmediately )
            ret.QueueForLoading();

        return ret;
    }

    /// <summary>
    /// Lookup only: returns null for unknown names and never creates an entry.
    /// </summary>
    public GameImage GetGameImage( string TextureLookupName )
    {
        if ( GameImages.ContainsKey( TextureLookupName ) )
        {
            return GameImages[ TextureLookupName ];
        }
        return null;
    }
    
    /// <summary>
    /// Like the lookup above, but it can also queue an image that is already cached for loading.
    /// </summary>
    public GameImage GetGameImage( string TextureLookupName, bool LoadImmediately)
    {
        if ( GameImages.ContainsKey( TextureLookupName ) )
        {
            GameImage img = GameImages[TextureLookupName];
            if (LoadImmediately && img != null) {
                img.QueueForLoading();
            }
            return img;
        }
        return null;
    }

    public GameImage LoadImageRaw( string TextureLookupName, bool LoadImmediately )
    {
        
        return LoadImageRaw( TextureLookupName, LoadImmediately, false );
    }


    /// <summary>
    /// Same caching path as LoadImage, except the GameImage constructor gets true instead of false.
    /// A name cached by either method is returned by both.
    /// </summary>
    public GameImage LoadImageRaw( string TextureLookupName, bool LoadImmediately, bool IsHighPriorityLoad )
    {
        GameImage ret;
        if ( GameImages.ContainsKey( TextureLookupName ) )
        {
            ret = GameImages[ TextureLookupName ];
            return ret;
        }
        ret = new GameImage( TextureLookupName, true );
        ret.IsHighPriorityLoad = IsHighPriorityLoad;
        GameImages[ TextureLookupName ] = ret;
        if ( LoadImmediately )
            ret.QueueForLoading();

        return ret;
    }


    /// <summary>
    /// In the listed editor and web player cases it returns without shutting down or quitting.
    /// Everywhere else it shuts down Steamworks and then quits the application.
    /// </summary>
    public void ForceClose()
    {
        switch ( Application.platform )
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.WindowsEditor:
                return;
        }
        Steamworks.Shutdown();
        Application.Quit();
    }

    #region LoadContent
    


    /// <summary>
    /// Picks a shared sprite object by texture width alone, for power-of-two widths from 2 to 1024.
    /// Any other width is logged, shown in DebugText and returns null, as does a missing image or
    /// texture.
    /// </summary>
    public SpriteObject GetSpriteForImage( GameImage Img )
    {
        if ( Img == null || Img.Texture == null)
            return null;

        switch ( Img.Width )
        {
            case 2: return sn2;
            case 4: return sn4;
            case 8: return sn8;
            case 16: return sn16;
            case 32: return sn32;
            case 64: return sn64;
            case 128: return sn128;
            case 256: return sn256;
            case 512: return sn512;
            case 1024: return sn1024;
        }
        Debug.Log( "Cannot Get Sprite for texture '"  + Img.TextureLookupName + "' because No standard image size " + Img.Width + "!" );
        Game.Instance.DebugText = "No standard image size " + Img.Width + "!";
        return null;
        
    }

    
    #endregion LoadContent







    /// <summary>
    /// An empty name or an unknown sound is silently ignored.
    /// </summary>
    public void StopSound( string Filename )
    {
        if ( Filename == string.Empty )
            return;

        if (Sounds.ContainsKey(Filename))
        {
            Sounds[ Filename ].Stop();
        }       
        
    }
    /// <summary>
    /// Unlike StopSound, an unknown name throws with a localized message. This only happens when
    /// sound is enabled and no unit relative chart is being exported, because those cases return
    /// first.
    /// </summary>
    public void PlaySound( string Filename, SoundType Type )
    {
        if ( Filename == string.Empty  || this.GameSettings.DisableSound || IsExportingUnitRelativeChart)
            return;

        if (Sounds.ContainsKey(Filename))
        {
            Sounds[ Filename ].Play( Type );
        }
        else
        {
            throw new Exception( Language.Current.GetValue( "CouldNotFindSound" ) + " '" + Filename + "'");
        }
    }
    /// <summary>
    /// Has the same early returns and exception as PlaySound.
    /// </summary>
    public void PlaySoundIfNotPlaying( string Filename, SoundType Type )
    {
        if ( Filename == string.Empty || this.GameSettings.DisableSound || IsExportingUnitRelativeChart)
            return;

        if (Sounds.ContainsKey(Filename))
        {
            Sounds[ Filename ].Play( Type );
        }
        else
        {
            throw new Exception( Language.Current.GetValue( "CouldNotFindSound" ) + " '" + Filename + "'");
        }        
    }

    #region AutoUpdater
    /// <summary>
    /// isCheckingForUpdate blocks a second concurrent check. The coroutine sets it on its first
    /// step, which StartCoroutine runs at once.
    /// </summary>
    public void CheckForUpdates( MonoBehaviour Behavior )
    {
        if ( this.isCheckingForUpdate )
            return;

        Behavior.StartCoroutine(this.CheckForUpdatesInner());
    }

    System.Collections.IEnumerator CheckForUpdatesInner()
    {
        this.isCheckingForUpdate = true;



        //clear our cache of known updates
        this.OfficialUpdates.Clear();
        // Both lists are emptied before the request, so a failed request leaves no stale updates
        // behind.
        this.BetaUpdates.Clear();

        // check with our server to see if we have update avaialble
        try
        {
            using (WWW www = new WWW(this.GameSettings.UpdateListURL))
            {
                Game.Instance.inProgressWWWs.Add(www);

                // The WWW object stays in inProgressWWWs while the request is in flight. A failed
                // request only posts its error text as a local message.
                yield return www;

                if (www.error == null)
                {
                    // Parse the results.
                    this.ParseUpdatesIntoList(www.text);
                }
                else
                {
                    // Error.
                    ZenmevelGUIManager.Instance.AddLocalMessage( www.error.ToString() );
                }
                Game.Instance.inProgressWWWs.Remove(www);
            }
        }
        finally
        {
            // The finally block clears the flag even if the coroutine ends early, so later checks
            // are not locked out.
            this.isCheckingForUpdate = false;
        }

        

    }

    void ParseUpdatesIntoList( string Data )
    {

        this.OfficialUpdates.Clear();
        this.BetaUpdates.Clear();


        XmlDocument doc = null;
        XmlElement docElement = null;

        try
        {
            using ( StringReader stringReader = new StringReader( Data ) )
            {
                doc = new XmlDocument();
                // With XmlResolver set to null, no external resources are fetched while the
                // downloaded list is parsed.
                doc.XmlResolver = null;
                doc.Load(stringReader);
                docElement = doc.DocumentElement;
            }
        }
        catch
        {
            // probably ill-formed XML with invalid characters or characters from wrong encoding. bail out!
            return;
        }

        if (docElement == null)
            return;

        //Current version.
        int OfficialVersion = GameVersion;
        int BetaVersion = GameVersion;

        int versionNumber;
        bool isBeta = false;

        string[] eachLine;

        //Get packages.
        foreach (XmlNode node in docElement.GetElementsByTagName("update"))
        {
            try
            {
                eachLine = node.InnerText.Split(new char[] { '|' } );
                isBeta = eachLine[ 0 ].StartsWith( "B" );
                versionNumber = System.Convert.ToInt32( eachLine[ 0 ].Replace( "B", string.Empty ) );
                if ( versionNumber > GameVersion )
                {

                    if ( isBeta )
                    {
                        // A beta is skipped when it is below the highest official version seen so
                        // far, so the result depends on element order. An official 1210 listed
                        // before beta 1205 drops the beta; listed after it, it does not.
                        if ( versionNumber < OfficialVersion )
                            continue;

                        if ( versionNumber > BetaVersion )
                            BetaVersion = versionNumber;

                        this.BetaUpdates.Add(
                            VersionData.Create( versionNumber, eachLine[ 1 ] ) );
                    }
                    else
                    {
                        if ( versionNumber > OfficialVersion )
                            OfficialVersion = versionNumber;

                        this.OfficialUpdates.Add(
                            VersionData.Create( versionNumber, eachLine[ 1 ] ) );
                    }
                }
            }
            catch { }
        }

    }

    /// <summary>
    /// On Windows the updater executable is started directly. Elsewhere the system "open" command
    /// launches the updater app in a new instance with "--args", and UpdaterNoShell tells
    /// RunExternalUpdater to use that form. The cache folder under local application data is
    /// created if it is missing.
    /// </summary>
    public void SetUpdaterVariables()
    {
        string baseDir = string.Empty;
        if ( Application.platform == RuntimePlatform.WindowsPlayer
          || Application.platform == RuntimePlatform.WindowsEditor )
        {
            baseDir = Configuration.CurrentBaseDirectory;
            this.UpdaterFile = baseDir + "AIWarAutoupdater-windows.exe";
            this.UpdaterArguments = string.Empty;
            this.UpdaterNoShell = false;
        }
        else
        {
            baseDir = Configuration.CurrentBaseDirectory;
            this.UpdaterFile = "open";
            this.UpdaterArguments = "-a '" + baseDir + "AIWarAutoUpdater-osx.app' -n --args ";
            this.UpdaterNoShell = true;
        }

        if ( this.UpdaterFile == string.Empty )
        {
            Game.Instance.ShowInternalPopup( Language.Current.GetValue("Err_GeneralH"), Language.Current.GetValue("Err_NoUpdater") );
            return;
        }

        this.UpdateCacheFolder = Configuration.GetLocalApplicationDataFolder() + "updates/";
        if ( !Directory.Exists( this.UpdateCacheFolder ) )
            Directory.CreateDirectory( this.UpdateCacheFolder );

    }

    /// <summary>
    /// Must run before StartDownloadingNextUpdate: it sets the paths, resets the cancel flag and
    /// fills UpdatesToDownload. Official updates take precedence; betas are queued only when there
    /// are no official ones. Both are sorted by ascending version.
    /// </summary>
    public void StartUpdateProcess()
    {
        //set what we need..
        this.SetUpdaterVariables();

        // clearFlag (This is a stupid thing to do but this is a hack anyway)
        this.HasCanceledUpdate = false;

        //FIll list of updates to download
        this.UpdatesToDownload.Clear();
        if ( Game.Instance.OfficialUpdates.Count > 0 )
        {
            Game.Instance.OfficialUpdates.Sort( delegate( VersionData v1, VersionData v2 )
                                                   {
                                                       return v1.VersionNumber.CompareTo(v2.VersionNumber);
                                                   });
            foreach ( VersionData data in Game.Instance.OfficialUpdates )
            {
                this.UpdatesToDownload.Add( data );
            }

        }
        else if ( Game.Instance.BetaUpdates.Count > 0 )
        {


            Game.Instance.BetaUpdates.Sort(delegate(VersionData v1, VersionData v2)
            {
                return v1.VersionNumber.CompareTo(v2.VersionNumber);
            });

            foreach (VersionData data in Game.Instance.BetaUpdates)
            {
                this.UpdatesToDownload.Add(data);
            }
        }

        //clean the updater folder to make sure its empty
        string[] cachedFiles = Directory.GetFiles( this.UpdateCacheFolder );
        // Empties the cache folder so only this run's zips and list file end up in it.
        foreach ( string file in cachedFiles )
            File.Delete( file );
    }

    /// <summary>
    /// Meant to be called repeatedly. While updates remain it starts one download coroutine, but
    /// only when UpdateWWW is null, so downloads run one at a time. Once the queue is empty and
    /// something was downloaded, it writes the list and launches the updater.
    /// </summary>
    public void StartDownloadingNextUpdate()
    {
        if ( this.UpdaterFile == string.Empty
          || this.UpdateCacheFolder == string.Empty )
            return;


        if ( this.HasCanceledUpdate )
            return;
        
        
        //If no more updates to download, install downloaded updates.
        if (this.UpdatesToDownload.Count > 0)
        {
            if (this.UpdateWWW == null)
                MainCameraLogic.Instance.StartCoroutine( this.StartDownloadingNextUpdateInner() );
        }
        else if ( this.DownloadedUpdates.Count > 0 )
        {
            if ( this.UpdateWWW != null )
                return;
            
            
            {
                //Sort them. (Lowest to highest)
                this.DownloadedUpdates.Sort(delegate(VersionData v1, VersionData v2)
                                            {
                                                return v1.VersionNumber.CompareTo(v2.VersionNumber);
                                            });

                // Marks the first entry, so the versions are written space-separated with no
                // leading space, for example "1203 1204 1210".
                bool although_theres_probably_something_better_we_could_do_for_this_bit_of_code_but_this_works_for_now_since_we_never_update_our_client_files_anyway = true;
            
                using (StreamWriter writer = new StreamWriter(this.UpdateCacheFolder + "updatelist.txt", false))
                {
                    foreach (VersionData vd in this.DownloadedUpdates)
                    {
                        if (although_theres_probably_something_better_we_could_do_for_this_bit_of_code_but_this_works_for_now_since_we_never_update_our_client_files_anyway)
                        {
                            although_theres_probably_something_better_we_could_do_for_this_bit_of_code_but_this_works_for_now_since_we_never_update_our_client_files_anyway = false;
                        }
                        else
                        {
                            writer.Write(" ");
                        }
                        writer.Write(vd.VersionNumber.ToString());
                    }

                    writer.Close();
                }
            }

            // Clearing DownloadedUpdates means later calls fall through both branches and do
            // nothing more.
            this.DownloadedUpdates.Clear();
            this.RunExternalUpdater(false);
        }

        
    }

    public void RunExternalUpdater(bool ForceRun)
    {
        // can run external updater only once
        if ( !ForceRun && this.hasExternalBeenRun )
            return;
        // hasExternalBeenRun is set before the launch, so a failed launch also blocks a later
        // unforced run.
        this.hasExternalBeenRun = true;

        if ( this.UpdaterNoShell )
        {
            try
            {
                // The folder is appended after the stored "--args", so the updater app receives
                // "--updatesdir" and the folder. The game only closes if Process.Start did not
                // throw; failures show a popup instead.
                System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo( this.UpdaterFile, this.UpdaterArguments + " --updatesdir \"" + UpdateCacheFolder + "\"" ) { UseShellExecute = false } );
                Game.Instance.ForceClose();
            }
            catch
            {
                Game.Instance.ShowInternalPopup( Language.Current.GetValue("Err_GeneralH"), Language.Current.GetValue("UpdatePackageFailed1") +
                    this.UpdaterFile + this.UpdaterArguments + "\n\n" + Language.Current.GetValue("UpdatePackageFailed2") );
            }
        }
        else
        {
            try
            {
                // On this path a failed start is swallowed, with no message and the game left
                // running.
                System.Diagnostics.Process.Start(this.UpdaterFile, " --updatesdir \"" + UpdateCacheFolder + "\"");
                Game.Instance.ForceClose();
            }
            catch { }
        }
    }

    /// <summary>
    /// Launches the settings importer from the current directory and closes the game. Like the
    /// updater, it runs only once unless ForceRun is set.
    /// </summary>
    public void RunExternalImporter( bool ForceRun )
    {
        // can run external importer only once
        if ( !ForceRun && this.hasExternalImporterBeenRun )
            return;
        this.hasExternalImporterBeenRun = true;

        try
        {
            System.Diagnostics.Process.Start( Configuration.CurrentDirectory + "AIWarImportSettings.exe" );
            Game.Instance.ForceClose();
        }
        catch
        {
            Popup.Instance.Show( Language.Current.GetValue("ErrorStartingImporter") );
        }
    }

    /// <summary>
    /// Takes the lowest-version queued update, downloads it, and saves it as "&lt;version&gt;.zip"
    /// in the cache folder. Any error empties UpdatesToDownload. The next
    /// StartDownloadingNextUpdate call then installs whatever zips were already downloaded.
    /// </summary>
    System.Collections.IEnumerator StartDownloadingNextUpdateInner()
    {
        if ( this.UpdatesToDownload.Count > 0 && UpdateWWW == null )
        {
            VersionData updateData = this.UpdatesToDownload[ 0 ];
            this.UpdatesToDownload.RemoveAt( 0 );

            using ( this.UpdateWWW = new WWW( updateData.DownloadLocation ) )
            {
                Game.Instance.inProgressWWWs.Add(UpdateWWW);
                yield return this.UpdateWWW;

                bool didFinish = false;
                if ( this.UpdateWWW == null )
                {
                    // anomalous case!
                    this.UpdatesToDownload.Clear();
                }
                else
                {
                    try
                    {
                        if ( this.UpdateWWW.error == null )
                            didFinish = true;
                    }
                    catch
                    {
                        this.UpdatesToDownload.Clear();
                    }
                }

                // Download finished. Write contents to file.
                // This will create/overwrite the file!
                if ( didFinish && !this.HasCanceledUpdate )
                {
                    if (this.UpdateWWW.error == null)
                    {
                        using (FileStream fs = new FileStream(this.UpdateCacheFolder + updateData.VersionNumber + ".zip", FileMode.Create))
                        {
                            fs.Write(UpdateWWW.bytes, 0, UpdateWWW.bytes.Length);
                            fs.Close();
                        }

                        this.DownloadedUpdates.Add(updateData);
                    }
                    else
                    {
                        //Error. Clear our lists.
                        this.UpdatesToDownload.Clear();
                    }
                }
            }
            Game.Instance.inProgressWWWs.Remove(UpdateWWW);
            //Clear variable.
            this.UpdateWWW = null;
        }
    }


    #endregion AutoUpdater

    /// <summary>
    /// On the main thread the command runs at once; from any other thread it is queued for the main
    /// thread.
    /// </summary>
    public void InvokeCommand( RequestAICommandsQueueItem Item )
    {
        if ( InvokeRequired )
            QueueToMainThread.EnqueueCommandsTask( Item );
        else
            Item.Execute();
    }

    /// <summary>
    /// Same routing as InvokeCommand, for parameterless general tasks.
    /// </summary>
    public void InvokeGeneral( GeneralParameterlessQueueItem Item )
    {
        if ( InvokeRequired )
            QueueToMainThread.EnqueueGeneralTask( Item );
        else
            Item.Execute();
    }
}
