using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Carries one round's data: round number, dice value and the rock-paper-scissors values.
/// </summary>
public class PlayContentMessage : MessageBase
{
    public int roundCount;
    public int diceValue;
    public int[] RPSValues;


    public PlayContentMessage()
    {
    }

}
