using System;

namespace AIWar
{
    /// <summary>
    /// Type, instead of being 'job', because the combination of the type and some other variables may constitute an actual job. These are just the general actions
    /// </summary>
    public enum AISubroutineMission : int
    {
        None = 0,
        ReplenishDrones,
        RefitModules,
        LevelUp,
        AttackPlanet,
        DefendPlanet,
        ReinforcePlanet,
        BuildSubroutineFacility,
        BuildDefensiveStructure,
        ColonizePlanet,
        NukePlanet,
        Length, //leave this at the end
    }
}
