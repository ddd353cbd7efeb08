/*
 * Writes and reads an Int32 array as a UInt16 element count followed by each element as a packed
 * UInt32. The reader must mirror the writer's order exactly.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
    public class GeneratedNetworkCode
    {
        public static void _WriteArrayInt32_None(NetworkWriter writer, System.Int32[] value)
        {
            if (value == null)
            {
                // A null array is written as count 0, so it reads back as an empty array, not
                // null.
                writer.Write((UInt16)0);
                return;
            }
            // The count must fit in 16 bits, so arrays longer than 65535 throw before anything is
            // written.
            if (value.Length > UInt16.MaxValue)
                throw new IndexOutOfRangeException("Array Int32[] is too large " + value.Length + " > " + UInt16.MaxValue);
            writer.Write((UInt16)value.Length);
            for (UInt16 i = 0; i < value.Length; i++)
            {
                UInt32 v = (UInt32)value[i];
                writer.WritePackedUInt32(v);
            }
        }

        public static System.Int32[] _ReadArrayInt32_None(NetworkReader reader)
        {
            UInt16 size = reader.ReadUInt16();
            if (size == 0)
            {
                return new System.Int32[0];
            }
            System.Int32[] value = new System.Int32[size];
            for (UInt16 i = 0; i < size; i++)
            {
                value[i] = (System.Int32)reader.ReadPackedUInt32();
            }
            return value;
        }
    }
}
