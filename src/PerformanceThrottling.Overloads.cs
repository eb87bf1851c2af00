public static partial class PerformanceThrottling
{
    /// <summary>
    /// Charges one action to the throttle, for actions that each cost the same.
    /// </summary>
    public static void DeductFromThrottle(int PlayerNumber, ActionThrottlingCategory Throttle)
    {
        DeductFromThrottle(PlayerNumber, Throttle, 1);
    }
}
