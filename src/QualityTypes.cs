/*
 * Serializable records that tie a quality level to pixel ranges, memory sizes or device models.
 * The level is stored as an index into Unity's QualitySettings.names, and its name is resolved on
 * each read.
 */
using UnityEngine;
using System;

[Serializable]
public class QualityType
{

    public int index;

    public string name
    {
        get{ return Parse(index); }
    }

    public static string Parse(int pIndex)
    {
        // An index equal to or past the count of names yields "UNKNOWN"; for example, index 6 with
        // six quality levels.
        if(pIndex >= QualitySettings.names.Length)
        {
            return "UNKNOWN";
        }
        else
        {
            return QualitySettings.names[pIndex];
        }
    }
}

[Serializable]
public class QualityPixelCount
{

    public Range pixels;
    public QualityType quality;
    public int graphicsMemoryRequire;

    public static int Sort(QualityPixelCount pA, QualityPixelCount pB)
    {
        // Orders entries ascending by the upper bound of their pixel range, in the form List.Sort
        // accepts as a Comparison.
        return pA.pixels.max.CompareTo(pB.pixels.max);
    }
}

[Serializable]
public class QualityWeb
{
    public int memory;
    public QualityType quality;

    public static int Sort(QualityWeb pA, QualityWeb pB)
    {
        return pA.memory.CompareTo(pB.memory);
    }
}

[Serializable]
public class QualityDevice
{
    public string name;
    public string deviceModel;
    public QualityType quality;
}
