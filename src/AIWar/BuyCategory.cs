namespace AIWar
{
    public enum BuyCategory : int
    {
        None,

        /// <summary>
        /// Every value comes from its position, so inserting a member anywhere but just before
        /// Length renumbers every later member and changes any int already stored for them.
        /// </summary>
        I,
        II,
        III,
        IV,
        Economy,
        Defense,

        ExplosiveI,
        ExplosiveII,
        ExplosiveIII,
        ExplosiveIV,

        Starship,
        StarshipI,
        StarshipII,
        StarshipIII,
        StarshipIV,

        Command,
        Core,

        ParasiteI,
        ParasiteII,
        ParasiteIII,
        ParasiteIV,

        BomberI,
        BomberII,
        BomberIII,
        BomberIV,
        
        Turret,
        Constructors,
        StealthI,
        StealthII,
        StealthIII,
        StealthIV,

        TurretI,
        TurretII,
        TurretIII,
        TurretIV,

        TurretCore,

        WormholeDefenseI,
        WormholeDefenseII,
        WormholeDefenseCore,

        Missile,
        StarshipCore,

        TurretCounterSniper,

        Repair,
        /// <summary>
        /// IthruIII is 44, while IthruI, IthruII and IthruIV are 77 to 79. So the next tier cannot
        /// be found by adding one.
        /// </summary>
        IthruIII,
        Mercenary,

        EngineersI,
        EngineersII,
        EngineersIII,

        Omnipotent,
        Experimental,
        ExperimentalStarship,
        
        AstroTrainsI,
        AstroTrainsII,
        AstroTrainsIII,

        ZenithI, ZenithII, ZenithIII, ZenithIV, ZenithV,
        
        Mines,

        RemainsRebuilders,
        ControlNodes,
        Marauders,
        ResistanceFighters,
        Traders,
        TradersAI,
        RiotControlModulesI,
        /// <summary>
        /// RiotStarship takes 68, between RiotControlModulesI at 67 and RiotControlModulesII at 69.
        /// </summary>
        RiotStarship,
        RiotControlModulesII,
        RiotControlModulesIII,
        SinglePlanetControlNodes,

        NeinzulI,
        NeinzulII,
        NeinzulIII,
        NeinzulIV,
        NeinzulV,

        IthruI,
        IthruII,
        IthruIV,
        AICoreGuardPosts,

        SupportCorps,

        AIGuardPostsI,
        AIGuardPostsII,
        AIGuardPostsIII,
        AIGuardPostsIV,
        AIGuardPostsV,

        /// <summary>
        /// Length is 87, one past AIGuardPostsV at 86. That equals the count of all members before
        /// it, None included.
        /// </summary>
        Length
    }
}
