/*
 * Holds a fixed pool of AudioPlayer objects that share one channel volume, pitch and mute flag.
 * Play hands a sound to a player, searching round-robin from the slot after the last one used: it
 * prefers an idle, unbound player, and otherwise takes over the unbound player with the lowest
 * weight if the new sound's weight is high enough. Bind reserves a player for a GameObject, and
 * Play then skips that player until ClearBindings releases it. Init must run first so that each
 * player is linked to this channel. The property setters push changes out through the players'
 * Refresh methods.
 */
using UnityEngine;

[System.Serializable]
public class AudioChannel
{
    public string name;
    public AudioPlayer[] players;
    /// <summary>
    /// Slot most recently chosen by Play; searches start at index + 1, so with index 0 the first
    /// slot tried is 1.
    /// </summary>
    private int index;

    /// <summary>
    /// When true, a new sound may replace a playing one of equal weight; when false, its weight
    /// must be strictly greater.
    /// </summary>
    public bool overrideOnEqual = true;

    public bool mute
    {
        get{ return _mute;}
        // Refreshes on every assignment, even when the value is unchanged, unlike volume and
        // pitch.
        set
        {
            _mute = value;
            RefreshVolume();
        }
    }
    public float volume
    {
        get{ return _volume;}
        set{ if(value != _volume){
            _volume = value;
            RefreshVolume();
        }}
    }
    public float pitch
    {
        get { return _pitch; }
        set
        {
            if (value != _pitch)
            {
                _pitch = value;
                for (int i = 0; i < players.Length; i++)
                {
                    players[i].RefreshPitch();
                }
            }
        }
    }

    private bool _mute;
    private float _volume = 1f;
    private float _pitch = 1f;

    public void Init()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].Init(this);
        }
    }
    public AudioPlayer Play(AudioClip pClip, bool pLoop, float pVolume, float pPitch, float pPan, byte pWeight, AudioPlayerEvent[] pEvents)
    {
        int i;
        AudioPlayer player = null;

        int tempChannelIndex = index;

        // 255 is the largest byte, so the <= test in the fallback accepts any unbound player.
        byte lowestWeight = 255;
        int lowestIndex = -1;
        for (i = 0; i < players.Length; i++)
        {
            tempChannelIndex++;
            tempChannelIndex %= players.Length;
            if (players[tempChannelIndex].playing == false)
            {
                if (players[tempChannelIndex].boundBy == null)
                {
                    player = players[tempChannelIndex];
                    index = tempChannelIndex;
                    player.Play(pClip, pLoop, pVolume, pPitch, pPan, pWeight, pEvents, 0f);
                    break;
                }
            }
        }

        // No idle, unbound player was found, so playing players are now candidates too. Because of
        // <=, the last tie in scan order wins: with weights [5,2,2] and index 0 the scan visits 1,
        // 2, 0 and picks slot 2. A new weight of 2 replaces it only if overrideOnEqual is set.
        // Otherwise the weight must be 3 or more, and if it is not, null is returned and nothing
        // plays.
        if (player == null)
        {
            // Restarts from the same slot the first search began after, since the first loop
            // changed tempChannelIndex.
            tempChannelIndex = index;
            for (i = 0; i < players.Length; i++)
            {
                tempChannelIndex++;
                tempChannelIndex %= players.Length;
                if (players[tempChannelIndex].boundBy == null && players[tempChannelIndex].weight <= lowestWeight)
                {
                    lowestWeight = players[tempChannelIndex].weight;
                    lowestIndex = tempChannelIndex;
                }
            }

            if (lowestIndex >= 0 && ((overrideOnEqual && ( pWeight >= lowestWeight)) || (!overrideOnEqual && (pWeight > lowestWeight))))
            {
                player = players[lowestIndex];
                index = lowestIndex;
                player.Play(pClip, pLoop, pVolume, pPitch, pPan, pWeight, pEvents, 0f);
            }
        }
        return player;
    }
    /// <summary>
    /// After this, ClearBindings is the only method here that checks for the null array.
    /// </summary>
    public void Dispose()
    {
        players = null;
    }
    public void ClearBindings()
    {
        if (players != null)
        {
            for (int i = 0; i < players.Length; i++)
            {
                players[i].boundBy = null;
            }
        }
    }
    /// <summary>
    /// Unlike Play, this does not advance index. The fallback takes the first unbound player in
    /// array order, even one that is playing. It returns null and logs a message only when every
    /// player is already bound.
    /// </summary>
    public AudioPlayer Bind(GameObject pBinder)
    {
        int i;
        AudioPlayer player = null;

        int tempChannelIndex = index;

        for (i = 0; i < players.Length; i++)
        {
            tempChannelIndex++;
            tempChannelIndex %= players.Length;
            if (players[tempChannelIndex].playing == false)
            {
                if (players[tempChannelIndex].boundBy == null)
                {
                    player = players[tempChannelIndex];
                    break;
                }
            }
        }

        if (player == null)
        {
            for (i = 0; i < players.Length; i++)
            {
                if (players[i].boundBy == null)
                {
                    player = players[i];
                    break;
                }
            }
        }

        if(player != null)
        {
            player.boundBy = pBinder;
        }
        else
        {
            Debug.Log("NO FREE CHANELS TO BIND!");
        }
        return player;
    }

    public void Stop()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].Stop();
        }
    }
    public void RefreshVolume()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].RefreshVolume();
        }
    }
    public void ResetResume()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].ResetResume();
        }
    }
}
