/// <summary>
/// Delegate type for a method that takes an array of game commands and returns nothing.
/// </summary>
public delegate void RequestAICommandsQueueItemMethod( GameCommand[] Commands );
