/// <summary>
/// Enum of buy categories numbered implicitly by declaration order: None is 0 (the default), and
/// Length, placed last, is 89, the count of members before it. Inserting or moving a member
/// renumbers every later one.
/// </summary>
public enum BuyCategory
{
    None,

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

    WormholeDefenseI,
    WormholeDefenseII,
    WormholeDefenseCore,

    Missile,

    StarshipCore,

    TurretCounterSniper,

    /// <summary>
    /// IthruIII is 38, while IthruI, IthruII and IthruIV are 69 to 71, so numeric order does not
    /// follow tier order here.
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

    ZenithI,
    ZenithII,
    ZenithIII,
    ZenithIV,
    ZenithV,

    Mines,

    RemainsRebuilders,
    Marauders,
    ResistanceFighters,
    Traders,
    TradersAI,

    RiotControlModulesI,
    /// <summary>
    /// RiotStarship is 61, between RiotControlModulesI (60) and RiotControlModulesII (62), so the
    /// modules' tiers are not consecutive values.
    /// </summary>
    RiotStarship,
    RiotControlModulesII,
    RiotControlModulesIII,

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

    AIGuardiansI,
    AIGuardiansII,
    AIGuardiansIII,
    AIGuardiansIV,
    AIGuardiansV,

    TurretI,
    TurretII,
    TurretIII,
    TurretIV,
    TurretCore,

    Length
}
