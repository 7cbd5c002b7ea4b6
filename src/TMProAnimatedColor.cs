/*
 * Keeps a TextMeshPro color equal to a stored base color multiplied by a tint, and reapplies it
 * during rendering whenever the tint field has changed.
 */
using UnityEngine;

using TMPro;

public class TMProAnimatedColor : MonoBehaviour
{
    public Color startup = new Color(1, 1, 1, 1);

    public Color tint;

    private TextMeshPro target;

    private Color _tint;

    private Color _base;

    private void Awake()
    {
        target = GetComponent<TextMeshPro>();

        _base = target.color;

        target.color = _base * startup;
    }

    private void OnPreRender()
    {
        if (_tint != tint)
        {
            Refresh();
        }
    }

    private void OnWillRenderObject()
    {
        if (_tint != tint)
        {
            Refresh();
        }
    }

    public void SetBaseColor(Color pColor)
    {
        // The new base color takes effect only at the next Refresh.
        _base = pColor;
    }

    public void Refresh()
    {
        _tint = tint;

        // The multiplication is componentwise: for example, base (1,0.5,0,1) times tint
        // (0.5,0.5,0.5,1) gives (0.5,0.25,0,1).
        target.color = _base * tint;
    }
}
