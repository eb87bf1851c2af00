using System;
using System.Collections.Generic;

/// <summary>
/// One turn as the host sends it: the pipe-separated fields turn, game second, random seed,
/// commands, full-run flag, cycles per turn, game speed and added network cycles, in that order
/// (Game builds the string in the same order). The commands field is GZip-compressed text with one
/// GameCommand state string per line, or empty when the turn carries no commands.
/// </summary>
public class NextTurnData
{
    public int Turn;
    public int GameSecond;
    public int NextRandom;
    public List<GameCommand> TurnCommands = new List<GameCommand>();
    public bool DoFullRun;
    public int CyclesPerTurn;
    public int GameSpeed;
    public int AddedNetwork;

    public NextTurnData(string Message)
    {
        string[] fields = Message.Split('|');
        this.Turn = Convert.ToInt32(fields[0]);
        this.GameSecond = Convert.ToInt32(fields[1]);
        this.NextRandom = Convert.ToInt32(fields[2]);
        if (fields[3] != string.Empty)
        {
            string commands = Compressor.DecompressStringGZip(fields[3], true);
            foreach (string line in commands.Split('\n'))
            {
                // The text ends with a newline, so the last line is empty. Lines that hold no
                // command come back with no data and are not kept.
                GameCommand command = GameCommand.CreateFromStateString(line);
                if (command.Data != null)
                    this.TurnCommands.Add(command);
            }
        }
        this.DoFullRun = Convert.ToBoolean(fields[4]);
        this.CyclesPerTurn = Convert.ToInt32(fields[5]);
        this.GameSpeed = Convert.ToInt32(fields[6]);
        this.AddedNetwork = Convert.ToInt32(fields[7]);
    }
}
