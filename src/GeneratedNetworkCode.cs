/*
 * Static read and write pairs for arrays of seven element types on UNet's NetworkReader and
 * NetworkWriter. Each reader undoes exactly one writer, so a message must read its arrays in the
 * same order and with the same element type they were written with. Mixing the uint pair with the
 * int pair, for example, misreads the stream, because uints travel packed while ints take fixed
 * widths. Readers never return null: a null array goes out as count 0 and comes back as an empty
 * array.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
    // Array readers and writers in the shape UNet's weaver generates: a ushort length (0 for null),
    // then the elements.
    public static class GeneratedNetworkCode
    {
        public static int[] _ReadArrayInt32_None(NetworkReader reader)
        {
            // Counts run from 0 to 65535, and the whole array is allocated before any element is
            // read; a count of 0 gives an empty array, never a null one.
            int num = reader.ReadUInt16();
            int[] array = new int[num];
            for (int i = 0; i < num; i++)
            {
                // Int32 elements take a fixed four bytes each.
                array[i] = reader.ReadInt32();
            }
            return array;
        }

        public static void _WriteArrayInt32_None(NetworkWriter writer, int[] value)
        {
            // Null and empty arrays both go out as count 0, so the receiver cannot tell them
            // apart.
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            // The cast keeps only the low 16 bits. A 65536-element array would be sent with count
            // 0 while all its elements still followed, so arrays must stay under 65536 elements.
            writer.Write((ushort)value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        public static uint[] _ReadArrayUInt32_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            uint[] array = new uint[num];
            for (int i = 0; i < num; i++)
            {
                // Packed uints take one byte for values up to 240 and up to five bytes for large
                // ones, so only the matching packed writer below produces data this can read.
                array[i] = reader.ReadPackedUInt32();
            }
            return array;
        }

        public static void _WriteArrayUInt32_None(NetworkWriter writer, uint[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32(value[i]);
            }
        }

        public static ushort[] _ReadArrayUInt16_None(NetworkReader reader)
        {
            // Ushort elements are read raw at two bytes each, unlike the packed uints.
            int num = reader.ReadUInt16();
            ushort[] array = new ushort[num];
            for (int i = 0; i < num; i++)
            {
                array[i] = reader.ReadUInt16();
            }
            return array;
        }

        public static void _WriteArrayUInt16_None(NetworkWriter writer, ushort[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        public static string[] _ReadArrayString_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            string[] array = new string[num];
            for (int i = 0; i < num; i++)
            {
                array[i] = reader.ReadString();
            }
            return array;
        }

        public static void _WriteArrayString_None(NetworkWriter writer, string[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        public static NetworkInstanceId[] _ReadArrayNetworkInstanceId_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            NetworkInstanceId[] array = new NetworkInstanceId[num];
            for (int i = 0; i < num; i++)
            {
                array[i] = reader.ReadNetworkId();
            }
            return array;
        }

        public static void _WriteArrayNetworkInstanceId_None(NetworkWriter writer, NetworkInstanceId[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }

        public static PlayerSimple[] _ReadArrayPlayerSimple_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            PlayerSimple[] array = new PlayerSimple[num];
            for (int i = 0; i < num; i++)
            {
                // Only nid, packed, and then name are read, so any other PlayerSimple field
                // arrives at its default.
                PlayerSimple item = new PlayerSimple();
                item.nid = reader.ReadPackedUInt32();
                item.name = reader.ReadString();
                array[i] = item;
            }
            return array;
        }

        public static void _WriteArrayPlayerSimple_None(NetworkWriter writer, PlayerSimple[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                // This must keep the reader's order: nid first, then name.
                writer.WritePackedUInt32(value[i].nid);
                writer.Write(value[i].name);
            }
        }

        public static Vector2[] _ReadArrayVector2_None(NetworkReader reader)
        {
            int num = reader.ReadUInt16();
            Vector2[] array = new Vector2[num];
            for (int i = 0; i < num; i++)
            {
                array[i] = reader.ReadVector2();
            }
            return array;
        }

        public static void _WriteArrayVector2_None(NetworkWriter writer, Vector2[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            writer.Write((ushort)value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
        }
    }
}
