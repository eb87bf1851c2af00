/*
 * Availability states, implicitly numbered from Missing at zero to Available at four.
 */
namespace AIWar
{
	public enum ExpansionsStatus : int
	{
		Missing = 0,
		TrialOnly,
		DisabledTrial,
		DisabledFull,
		Available
	}
}
