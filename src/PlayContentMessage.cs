/*
 * Carries one round's play data, made up of a round count, a dice value and an int array of RPS
 * values, and writes and reads the fields in a fixed order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayContentMessage : MessageBase
{
    public int roundCount;
    public int diceValue;
    public int[] RPSValues;


    public PlayContentMessage()
    {
    }

    override public void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)this.roundCount);
        writer.WritePackedUInt32((uint)this.diceValue);
        Unity.GeneratedNetworkCode._WriteArrayInt32_None(writer, this.RPSValues);
    }

    /// <summary>
    /// Fields must be read in the same order Serialize writes them; negative ints survive the uint
    /// casts because the casts keep the bit pattern.
    /// </summary>
    override public void Deserialize(NetworkReader reader)
    {
        this.roundCount = (int)reader.ReadPackedUInt32();
        this.diceValue = (int)reader.ReadPackedUInt32();
        this.RPSValues = Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader);
    }
}
