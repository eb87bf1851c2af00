/*
 * Three visibility-related enums, each with an explicit zero first member that serves as its
 * default value.
 */
namespace AIWar
{
	public enum FoWVisibilityType : int
	{
		Normal = 0,
		WormholesOnly,
		WormholesAndResources

	}

	public enum FogOfWarType : int
	{
		None = 0,

		PlanetOwnershipAlwaysVisible,

		Full,

		Extra
	}

	public enum CloakingLevel : int
	{
		None = 0,
		Partial,
		Full
	}

}
