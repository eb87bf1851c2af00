/*
 * AI types are numbered implicitly from None = 0 to WarpJumper = 53, and Length = 54 counts every
 * member including None. Because the values are implicit, inserting a member anywhere except just
 * before Length shifts the number of every later member.
 */
namespace AIWar
{
    public enum AIType : int
    {
        None = 0,
        Entrenched_Homeworlder, //easy
        Vicious_Raider, //easy
        Fortress_Baron, //easy
        Sledge_Hammer, //moderate
        Assassin, //moderate
        Bully, //easy
        Turtle, //moderate
        Technologist_Homeworlder, //moderate
        Technologist_Raider, //moderate
        Mad_Bomber, //moderate
        Feeding_Parasite, //moderate
        Stealth_Master, //moderate
        Special_Forces_Captain, //moderate
        Train_Master, //hard
        Teleporter_Turtle, //hard
        Counter_Spy, //hard
        Scorched_Earth, //hard
        Shadow_Master, //hard
        Attritioner, //hard
        /// <summary>
        /// The difficulty tags stop here, so entries from value 20 onward carry none.
        /// </summary>
        Backdoor_Hacker,
        /// <summary>
        /// Random choices are not contiguous: they sit at values 21 to 24, 27, 34 and 35.
        /// </summary>
        Random_Easier,
        Random_Moderate,
        Random_Harder,
        Random_All,
        Mine_Enthusiast,
        The_Tank,
        Random_Moderate_And_Easier,
        Technologist_Parasite,
        Technologist_Turtle,
        Technologist_Sledge_Hammer,
        The_Core,
        Raid_Engine,
        Alarmist,
        Random_Harder_Non_Technologist,
        Random_All_Non_Technologist,
        Camouflager,
        Experimentalist,
        StarfleetCommander,
        ZenithDescendant,
        Golemite,
        SpeedRacer,
        Peacemaker,
        RadarJammer,
        OneWayDoormaster,
        TagTeamer,
        ShieldNinny,
        GravDriller,
        NeinzulClusterBomber,
        NeinzulViralEnthusiast,
        NeinzulNester,
        NeinzulYoungster,
        SupportCorps,
        WarpJumper,

        Length, //leave this at the end
    }
}
