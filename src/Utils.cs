/*
 * Static helpers for a Unity game: clamping a long, splitting delimited text into rows, formatting
 * lists, walking GameObject hierarchies, reading the clock, and writing and reading values on a
 * Stream. The stream helpers make a binary format with no type tags, so values must be read back
 * with the matching ReadStream method in the same order they were written. Numbers use
 * BitConverter's byte order for the running machine, and arrays and strings carry a leading int
 * count written by WriteStreamInt. Serialize and Desirialize instead hand a whole object graph to
 * BinaryFormatter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using System.Text;

public static class Utils
{

    /// <summary>
    /// Limits v to min..max, e.g. Clamp(12, 0, 10) gives 10 and Clamp(-3, 0, 10) gives 0; if min
    /// exceeds max the result is never v, values below min give min and all others give max.
    /// </summary>
    public static long Clamp(long v, long min, long max)
    {
        if (v < min)
        {
            v = min;
        }
        else if (v > max)
        {
            v = max;
        }
        return v;
    }


    /// <summary>
    /// Splits on '\n' into lines and each kept line on comma, tab or semicolon with no quoting, so
    /// no field can hold a separator; rows may differ in length, e.g. "a,,b;c" yields {"a", "",
    /// "b", "c"}.
    /// </summary>
    public static string[][] ParceCSV(string str)
    {
        List<string[]> csvList = new List<string[]>();
        string[] lines = str.Split('\n');
        char[] charSeparators = new char[] { ',', '\t', ';' };

        for (int i = 0; i < lines.Length; i++)
        {
            //空行と//と#から始まる行をコメントとみなして排除する
            if (lines[i].Length == 0 || lines[i].IndexOf('#') == 0 || lines[i].IndexOf("//") == 0)
            {
                continue;
            }
            // Only a marker at index 0 counts, so a line with spaces before '#' or "//" is kept
            // and split as data.
            csvList.Add(lines[i].Split(charSeparators));
        }

        return csvList.ToArray();
    }

    /// <summary>
    /// Builds "[a, b, c]" plus the line terminator added by AppendLine; an empty list gives "[]"
    /// and the terminator, and a null element throws when its ToString is called.
    /// </summary>
    public static string ToString<T>(List<T> list)
    {
        List<string> aList = new List<string>(list.Count);
        foreach (T i in list)
        {
            aList.Add(i.ToString());
        }

        StringBuilder sb = new StringBuilder("[");
        // Stops one short so the last item gets no trailing ", "; with three items it appends
        // items 0 and 1 with separators, then item 2 below.
        for (int j = 0; j < aList.Count - 1; j++)
        {
            sb.Append(aList[j]);
            sb.Append(", ");
        }
        if (aList.Count > 0)
        {
            sb.Append(aList[aList.Count - 1]);
        }
        sb.AppendLine("]");
        return sb.ToString();
    }

    // level0のGameObjectを収集する
    public static IList<GameObject> FindRootGameObjects()
    {
        List<GameObject> list = new List<GameObject>();
        // FindObjectsOfType skips inactive objects, so only active top-level objects, those whose
        // transform has no parent, are collected.
        UnityEngine.Object[] objs = GameObject.FindObjectsOfType(typeof(GameObject));
        foreach (GameObject obj in objs)
        {
            if (obj.transform.parent == null)
            {
                list.Add(obj);
            }
        }
        return list;
    }

    // 対象だけでなく、子供も含めてlayerを変更
    public static void SetLayer(GameObject target, int layer, bool includechildren)
    {
        target.layer = layer;
        // Recursion passes true, so every descendant at any depth gets the layer; with false only
        // target changes.
        if (includechildren)
        {
            foreach (Transform transform in target.transform)
            {
                SetLayer(transform.gameObject, layer, true);
            }
        }
    }

    // GameObjectの階層も含めて取得する
    public static void EnumGameObject(GameObject target, ref List<GameObject> objects)
    {
        // Adds the parent before its children, giving pre-order: for A with children B (child C)
        // and D the list is A, B, C, D. The list is appended to, so earlier contents stay.
        objects.Add(target);
        foreach (Transform transform in target.transform)
        {
            EnumGameObject(transform.gameObject, ref objects);
        }
    }
    // GameObjectの階層も含めて取得する
    public static IList<GameObject> EnumGameObject(GameObject target)
    {
        // Starts empty, so the result holds only target and its descendants.
        List<GameObject> xs = new List<GameObject>();
        EnumGameObject(target, ref xs);
        return xs;
    }

    public static IList<Transform> GetChildren(Transform target)
    {
        // Direct children only, in sibling index order; capacity is preset to childCount.
        IList<Transform> list = new List<Transform>(target.childCount);
        for (int i = 0; i < target.childCount; ++i)
        {
            list.Add(target.GetChild(i));
        }
        return list;
    }

    public static IList<GameObject> GetChildren(GameObject target)
    {
        IList<GameObject> list = new List<GameObject>(target.transform.childCount);
        for (int i = 0; i < target.transform.childCount; ++i)
        {
            list.Add(target.transform.GetChild(i).gameObject);
        }
        return list;
    }

    public static Vector2 GetScreenSize()
    {
        // Screen size in pixels, as floats.
        return new Vector2(Screen.width, Screen.height);
    }

    public static long NowMilliseconds()
    {
        // Local time, so the value moves with clock or time-zone changes; integer division by
        // 10,000 ticks per millisecond drops any sub-millisecond part.
        long ticks = System.DateTime.Now.Ticks;
        return ticks / System.TimeSpan.TicksPerMillisecond;
    }
    #region stream
    public static void Serialize<T>(System.IO.Stream s, T obj)
    {
        // BinaryFormatter writes the whole object graph; a type not marked serializable throws.
        BinaryFormatter f = new BinaryFormatter();
        f.Serialize(s, obj);
    }
    public static T Desirialize<T>(System.IO.Stream s)
    {
        BinaryFormatter f = new BinaryFormatter();
        // The cast throws InvalidCastException if the stream held a different type.
        return (T)f.Deserialize(s);
    }

    public static void WriteStreamSerialize<T>(Stream s, T v)
    {
        Serialize(s, v);
    }

    public static void WriteStreamBool(System.IO.Stream s, bool v)
    {
        // One byte per bool, 1 for true and 0 for false.
        s.WriteByte((byte)(v ? 1 : 0));
    }
    public static void WriteStreamByte(System.IO.Stream s, byte v)
    {
        s.WriteByte(v);
    }
    public static void WriteStreamChar(System.IO.Stream s, char v)
    {
        // sizeof(char) is 2, so each char goes out as its UTF-16 code unit in two bytes.
        s.Write(System.BitConverter.GetBytes(v), 0, sizeof(char));
    }
    public static void WriteStreamShort(System.IO.Stream s, short v)
    {
        // Marshal.SizeOf on these primitives equals the BitConverter array length: 2 for short, 4
        // for int and float, 8 for long and double.
        s.Write(System.BitConverter.GetBytes(v), 0, Marshal.SizeOf(v));
    }
    public static void WriteStreamInt(System.IO.Stream s, int v)
    {
        s.Write(System.BitConverter.GetBytes(v), 0, System.Runtime.InteropServices.Marshal.SizeOf(v));
    }
    public static void WriteStreamLong(System.IO.Stream s, long v)
    {
        s.Write(System.BitConverter.GetBytes(v), 0, System.Runtime.InteropServices.Marshal.SizeOf(v));
    }
    public static void WriteStreamFloat(System.IO.Stream s, float v)
    {
        s.Write(System.BitConverter.GetBytes(v), 0, System.Runtime.InteropServices.Marshal.SizeOf(v));
    }
    public static void WriteStreamDouble(System.IO.Stream s, double v)
    {
        s.Write(System.BitConverter.GetBytes(v), 0, System.Runtime.InteropServices.Marshal.SizeOf(v));
    }

    public static void WriteStreamArrayBool(System.IO.Stream s, bool[] v)
    {
        // The count comes first so the reader knows how many elements follow; {true, false}
        // becomes the int 2 then bytes 1 and 0, six bytes in all.
        WriteStreamInt(s, v.Length);
        foreach (bool elem in v)
        {
            WriteStreamBool(s, elem);
        }
    }
    public static void WriteStreamArrayByte(System.IO.Stream s, byte[] v)
    {
        WriteStreamInt(s, v.Length);
        foreach (byte elem in v)
        {
            WriteStreamByte(s, elem);
        }
    }
    public static void WriteStreamArrayChar(System.IO.Stream s, char[] v)
    {
        // The count is of chars, not bytes; each char then takes two bytes.
        WriteStreamInt(s, v.Length);
        foreach (char elem in v)
        {
            WriteStreamChar(s, elem);
        }
    }
    public static void WriteStreamArrayShort(System.IO.Stream s, short[] v)
    {
        WriteStreamInt(s, v.Length);
        foreach (short elem in v)
        {
            WriteStreamShort(s, elem);
        }
    }
    public static void WriteStreamArrayInt(System.IO.Stream s, int[] v)
    {
        WriteStreamInt(s, v.Length);
        foreach (int elem in v)
        {
            WriteStreamInt(s, elem);
        }
    }
    public static void WriteStreamArrayLong(System.IO.Stream s, long[] v)
    {
        WriteStreamInt(s, v.Length);
        foreach (long elem in v)
        {
            WriteStreamLong(s, elem);
        }
    }
    public static void WriteStreamArrayFloat(System.IO.Stream s, float[] v)
    {
        WriteStreamInt(s, v.Length);
        foreach (float elem in v)
        {
            WriteStreamFloat(s, elem);
        }
    }
    public static void WriteStreamArrayDouble(System.IO.Stream s, double[] v)
    {
        WriteStreamInt(s, v.Length);
        foreach (double elem in v)
        {
            WriteStreamDouble(s, elem);
        }
    }
    public static void WriteStreamString(System.IO.Stream s, string v)
    {
        // The prefix counts UTF-8 bytes, not chars: "é" has Length 1 but writes prefix 2 and two
        // bytes. An empty string writes only a zero prefix, and a null v throws in GetBytes.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(v);
        WriteStreamInt(s, bytes.Length);
        s.Write(bytes, 0, bytes.Length);
    }

    public static void WriteStreamVector3(Stream s, Vector3 v)
    {
        // Twelve bytes in x, y, z order, read back in that order by ReadStreamVector3.
        WriteStreamFloat(s, v.x);
        WriteStreamFloat(s, v.y);
        WriteStreamFloat(s, v.z);
    }

    public static void WriteStreamQuaternion(Stream s, Quaternion v)
    {
        // Sixteen bytes in x, y, z, w order.
        WriteStreamFloat(s, v.x);
        WriteStreamFloat(s, v.y);
        WriteStreamFloat(s, v.z);
        WriteStreamFloat(s, v.w);
    }

    public static T ReadStreamDeserialize<T>(Stream s)
    {
        // Pairs with WriteStreamSerialize, so formatter output can sit between raw fields in one
        // stream.
        return Desirialize<T>(s);
    }

    public static bool ReadStreamBool(System.IO.Stream s)
    {
        // ReadByte returns -1 at end of stream, which is non-zero and reads as true.
        int v = s.ReadByte();
        return v != 0;
    }
    public static byte ReadStreamByte(System.IO.Stream s)
    {
        // The -1 end-of-stream result casts to 255.
        int v = s.ReadByte();
        return (byte)v;
    }
    public static char ReadStreamChar(System.IO.Stream s)
    {
        byte[] bytes = new byte[2];
        s.Read(bytes, 0, 2);
        return System.BitConverter.ToChar(bytes, 0);
    }
    public static short ReadStreamShort(System.IO.Stream s)
    {
        byte[] bytes = new byte[2];
        s.Read(bytes, 0, 2);
        return System.BitConverter.ToInt16(bytes, 0);
    }
    public static int ReadStreamInt(System.IO.Stream s)
    {
        byte[] bytes = new byte[4];
        // Read may fill fewer than four bytes near the end of the stream; unfilled bytes stay zero
        // from the new array.
        s.Read(bytes, 0, 4);
        return System.BitConverter.ToInt32(bytes, 0);
    }
    public static long ReadStreamLong(System.IO.Stream s)
    {
        byte[] bytes = new byte[8];
        s.Read(bytes, 0, 8);
        return System.BitConverter.ToInt64(bytes, 0);
    }
    public static float ReadStreamFloat(System.IO.Stream s)
    {
        byte[] bytes = new byte[4];
        s.Read(bytes, 0, 4);
        return System.BitConverter.ToSingle(bytes, 0);
    }
    public static double ReadStreamDouble(System.IO.Stream s)
    {
        byte[] bytes = new byte[8];
        s.Read(bytes, 0, 8);
        return System.BitConverter.ToDouble(bytes, 0);
    }

    public static bool[] ReadStreamArrayBool(System.IO.Stream s)
    {
        // The stored count sizes the array before any element is read; a negative count makes the
        // allocation throw OverflowException.
        int length = ReadStreamInt(s);
        bool[] v = new bool[length];
        for (int i = 0; i < length; ++i)
        {
            v[i] = ReadStreamBool(s);
        }
        return v;
    }
    public static byte[] ReadStreamArrayByte(System.IO.Stream s)
    {
        int length = ReadStreamInt(s);
        byte[] v = new byte[length];
        for (int i = 0; i < length; ++i)
        {
            v[i] = ReadStreamByte(s);
        }
        return v;
    }
    public static short[] ReadStreamArrayShort(System.IO.Stream s)
    {
        int length = ReadStreamInt(s);
        short[] v = new short[length];
        for (int i = 0; i < length; ++i)
        {
            v[i] = ReadStreamShort(s);
        }
        return v;
    }
    public static int[] ReadStreamArrayInt(System.IO.Stream s)
    {
        int length = ReadStreamInt(s);
        int[] v = new int[length];
        for (int i = 0; i < length; ++i)
        {
            v[i] = ReadStreamInt(s);
        }
        return v;
    }
    public static long[] ReadStreamArrayLong(System.IO.Stream s)
    {
        int length = ReadStreamInt(s);
        long[] v = new long[length];
        for (int i = 0; i < length; ++i)
        {
            v[i] = ReadStreamLong(s);
        }
        return v;
    }
    public static float[] ReadStreamArrayFloat(System.IO.Stream s)
    {
        int length = ReadStreamInt(s);
        float[] v = new float[length];
        for (int i = 0; i < length; ++i)
        {
            v[i] = ReadStreamFloat(s);
        }
        return v;
    }
    public static double[] ReadStreamArrayDouble(System.IO.Stream s)
    {
        int length = ReadStreamInt(s);
        double[] v = new double[length];
        for (int i = 0; i < length; ++i)
        {
            v[i] = ReadStreamDouble(s);
        }
        return v;
    }
    public static string ReadStreamString(System.IO.Stream s)
    {
        int length = ReadStreamInt(s);
        byte[] bytes = new byte[length];
        // Reads exactly the UTF-8 byte count WriteStreamString wrote; a zero count yields an empty
        // string.
        s.Read(bytes, 0, length);
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    public static Vector3 ReadStreamVector3(Stream s)
    {
        // Order must match WriteStreamVector3, or components come back swapped.
        float x = ReadStreamFloat(s);
        float y = ReadStreamFloat(s);
        float z = ReadStreamFloat(s);
        return new Vector3(x, y, z);
    }

    public static Quaternion ReadStreamQuaternion(Stream s)
    {
        float x = ReadStreamFloat(s);
        float y = ReadStreamFloat(s);
        float z = ReadStreamFloat(s);
        float w = ReadStreamFloat(s);
        // The Quaternion constructor takes the raw components without normalising them.
        return new Quaternion(x, y, z, w);
    }
    #endregion
}
