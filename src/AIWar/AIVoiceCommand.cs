namespace AIWar
{
    /// <summary>
    /// Explicit values 0 to 2; Length is 3.
    /// </summary>
    public enum AIVoiceCommand : int
    {
        Insult = 0,
        HumanFailure = 1,
        Avenger = 2,

        Length, //leave this at the end
    }
}
