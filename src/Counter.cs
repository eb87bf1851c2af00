/*
 * Advances a float count each Update by Increment times the game's real or game delta time and
 * returns it rounded to an int within MinIntCount to MaxIntCount - 1. At the top it either wraps
 * back to the minimum or bounces down and up between the ends. Reset sets the starting state, and
 * the constructor calls it.
 */
using UnityEngine;

public class Counter
{
    public bool IsCountingUp = true;

    public float Increment;

    public int MinIntCount, MaxIntCount;
    public float Count;
    public int IntCount;
    public bool CountsUpAndDown, UsesRealtime;

    /// <summary>
    /// Set the first time the count reaches MaxIntCount, and left set until Reset.
    /// </summary>
    public bool HasHitEnd = false;

    public void Reset()
    {
        IsCountingUp = true;
        Count = MinIntCount;
        IntCount = MinIntCount;
        HasHitEnd = false;
    }

    public Counter(float Increment, int MinIntCount, int MaxIntCount, bool CountsUpAndDown, bool UsesRealtime)
    {
        this.Increment = Increment;
        this.MinIntCount = MinIntCount;
        this.MaxIntCount = MaxIntCount;
        this.CountsUpAndDown = CountsUpAndDown;
        this.UsesRealtime = UsesRealtime;
        Reset();
    }
    /// <summary>
    /// Example: Increment 10, delta 0.1, range 0 to 5. Each call adds 1, and on the fifth call
    /// IntCount reaches 5. A wrapping counter then returns 0, while a bouncing one returns 4 and
    /// starts counting down.
    /// </summary>
    public int Update()
    {            
        if (IsCountingUp)
        {
            if (UsesRealtime)
                Count += (Increment * Game.Instance.RealDeltaTime);
            else
                Count += (Increment * Game.Instance.GameDeltaTime);
            IntCount = Mathf.RoundToInt(Count);
            if (IntCount < MinIntCount)
                IntCount = MinIntCount;
            if (IntCount >= MaxIntCount)
            {
                HasHitEnd = true;
                if (CountsUpAndDown)
                {
                    IntCount = MaxIntCount - 1;
                    Count = IntCount;
                    IsCountingUp = false;
                }
                else
                {
                    IntCount = MinIntCount;
                    Count = IntCount;
                }
            }
        }
        else
        {
            if (UsesRealtime)
                Count -= (Increment * Game.Instance.RealDeltaTime);
            else
                Count -= (Increment * Game.Instance.GameDeltaTime);
            IntCount = Mathf.RoundToInt(Count);
            // When counting down, dropping below MinIntCount snaps to it and turns upward again
            // without touching HasHitEnd.
            if (IntCount > MaxIntCount - 1)
                IntCount = MaxIntCount - 1;
            if (IntCount < MinIntCount)
            {
                IntCount = MinIntCount;
                Count = IntCount;
                IsCountingUp = true;
            }
        }
        return IntCount;
    }
}
