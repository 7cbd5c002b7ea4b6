/*
 * Wraps one keyboard binding, found either by a KeyCode or by a key name string, with pressed and
 * released events and a layer bit set. The manager polls each binding once per frame through
 * Process, passing its current layer mask. Dispose drops every subscriber at once.
 */
using UnityEngine;

public class InputKey 
{
    [System.Flags]
    public enum InputLayer : byte
    {
        None = 0,
        Layer1 = (1 << 0),
        Layer2 = (1 << 1),
        Layer3 = (1 << 2),
        Layer4 = (1 << 3),
        Layer5 = (1 << 4),
        Layer6 = (1 << 5),
        Layer7 = (1 << 6),
        Layer8 = (1 << 7),
        All = 0xFF
    }

    public enum KeyType
    {
        KeyCode,
        Name
    }

    public delegate void InputKeyCallback();

    public KeyCode key;
    public string name;
    public KeyType type;
    public event InputKeyCallback __pressed;
    public event InputKeyCallback __released;
    public InputLayer layer = InputLayer.Layer1;
    public InputManager.InputScope scope = InputManager.InputScope.Scene;

    public InputKey(KeyCode pKey, InputLayer pLayer = InputLayer.Layer1)
    {
        key = pKey;
        name = null;
        type = KeyType.KeyCode;
        layer = pLayer;
    }

    public InputKey(string pKeyName, InputLayer pLayer = InputLayer.Layer1)
    {
        key = KeyCode.None;
        name = pKeyName;
        type = KeyType.Name;
        layer = pLayer;
    }

    public void Process(InputLayer pLayer)
    {
        // Overlap test: a binding on Layer2 with mask All gives Layer2, which is nonzero, so it
        // polls; with mask Layer1 the result is None and the binding stays silent.
        if ((pLayer & layer) != InputLayer.None)
        {
            // Pressed and released are checked separately, so a press and a release in the same
            // frame both fire.
            if ((type == KeyType.KeyCode && Input.GetKeyDown(key)) || (type == KeyType.Name && Input.GetKeyDown(name))) Pressed();
            if ((type == KeyType.KeyCode && Input.GetKeyUp(key)) || (type == KeyType.Name && Input.GetKeyUp(name))) Released();
        }
    }

    public void Dispose()
    {
        Clear();
    }

    public void Pressed()
    {
        if (__pressed != null) __pressed();
    }

    public void Released()
    {
        if (__released != null) __released();
    }

    public void Clear()
    {
        __pressed = null;
        __released = null;
    }
}
