/*
 * Reads tab-separated label text, one label per line with a start time, an end time and a name,
 * into the labels list, and turns those labels into AudioPlayerEvent callbacks. Each Parse call
 * replaces the list, and GenerateAudioEvents uses whatever the last parse left in it.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class AudacityLabelManager
{
    public List<AudacityLabel> labels = new List<AudacityLabel>();

    public AudacityLabelManager()
    {
    }
    public AudacityLabelManager(TextAsset pLableFile)
    {
        Parse(pLableFile);
    }

    public void Parse(TextAsset pLableFile)
    {
        Parse(pLableFile.text);
    }
    public void Parse(string pLableData)
    {
        float timeFrom = -1f;
        float timeTo = -1f;

        labels = new List<AudacityLabel>();

        // Blank lines and empty tab fields are dropped, so a row is kept only if exactly three
        // non-empty fields remain and both times parse with invariant culture, so "1.5" parses the
        // same in any locale.
        string[] lines = pLableData.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in lines)
        {
            string[] row = line.Split(new char[] { '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (row.Length == 3)
            {
                if (float.TryParse(row[0], NumberStyles.Float, CultureInfo.InvariantCulture, out timeFrom) && float.TryParse(row[1], NumberStyles.Float, CultureInfo.InvariantCulture, out timeTo))
                {
                    labels.Add(new AudacityLabel(timeFrom, timeTo, row[2]));
                   
                }               
            }
        }
    }

    /// <summary>
    /// Events are emitted per label, enter at its start time and then exit at its end time, without
    /// sorting; two labels with both callbacks give four events, and passing neither callback gives
    /// an empty array.
    /// </summary>
    public AudioPlayerEvent[] GenerateAudioEvents(System.Action<AudioPlayer> pOnEnter = null, System.Action<AudioPlayer> pOnExit = null)
    {
        int i;
        List<AudioPlayerEvent> list = new List<AudioPlayerEvent>();
        for(i=0;i<labels.Count;i++)
        {
            if(pOnEnter != null)
            {
                list.Add(new AudioPlayerEvent(labels[i].time.from, pOnEnter));
            }
            if(pOnExit != null)
            {
                list.Add(new AudioPlayerEvent(labels[i].time.to, pOnExit));
            }
        }

        return list.ToArray();
    }
}
