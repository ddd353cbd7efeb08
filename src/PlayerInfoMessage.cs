/*
 * Carries a player's chosen dino, win and loss counts and name across the network, and serializes
 * them in a fixed order.
 */
using UnityEngine;
using UnityEngine.Networking;


public class PlayerInfoMessage : MessageBase
{
    public int selectedDino;
    public int winCount;
    public int loseCount;
    public string name;

    public PlayerInfoMessage()
    {
    }

    override public void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)this.selectedDino);
        writer.WritePackedUInt32((uint)this.winCount);
        writer.WritePackedUInt32((uint)this.loseCount);
        writer.Write(this.name);
    }

    /// <summary>
    /// Reads the three packed integers and then the string in exactly the order Serialize writes
    /// them, otherwise every later field would shift.
    /// </summary>
    override public void Deserialize(NetworkReader reader)
    {
        this.selectedDino = (int)reader.ReadPackedUInt32();
        this.winCount = (int)reader.ReadPackedUInt32();
        this.loseCount = (int)reader.ReadPackedUInt32();
        this.name = reader.ReadString();
    }


}
