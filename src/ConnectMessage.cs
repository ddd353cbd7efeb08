/*
 * Defines three network messages that each carry one integer, magicCode, and nothing else. Each
 * writes it as a packed UInt32 and reads it back the same way, so Serialize and Deserialize must
 * change together.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ConnectRequestMessage : MessageBase
{
    public int magicCode;

    public ConnectRequestMessage()
    { }

    public override void Serialize(NetworkWriter writer)
    {
        // Casting to uint keeps the bit pattern, so a negative code such as -1 goes out as
        // 4294967295 and reads back as -1.
        writer.WritePackedUInt32((uint)magicCode);
    }

    public override void Deserialize(NetworkReader reader)
    {
        magicCode = (int)reader.ReadPackedUInt32();
    }
}

public class ConnectResponseMessage : MessageBase
{
    public int magicCode;

    public ConnectResponseMessage()
    { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)magicCode);
    }

    public override void Deserialize(NetworkReader reader)
    {
        magicCode = (int)reader.ReadPackedUInt32();
    }
}

public class DisConnectRequestMessage : MessageBase
{
    public int magicCode;

    public DisConnectRequestMessage()
    { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)magicCode);
    }

    public override void Deserialize(NetworkReader reader)
    {
        magicCode = (int)reader.ReadPackedUInt32();
    }
}
