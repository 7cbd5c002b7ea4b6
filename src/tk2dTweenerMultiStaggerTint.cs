/*
 * Tints or recolors the tk2d sprites under each object of a staggered multi-object tween. Init
 * collects every item's sprites and records their starting colors. LerpItem recolors one item's
 * sprites per call. Reset restores the recorded colors, and ForceRebuild calls ForceBuild on every
 * collected sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class tk2dTweenerMultiStaggerTint : TweenerMultiStagger
{
    public enum Mode
    {
        Tint,
        Color
    }

    public Mode mode = Mode.Color;

    public Color from;

    public Color to;

    /// <summary>
    /// Runs parallel to sprites: baseColors[i][j] is the starting color of sprites[i][j], captured
    /// in Init.
    /// </summary>
    private List<Color>[] baseColors;

    private List<tk2dBaseSprite>[] sprites;

    public override void Init()
    {
        base.Init();

        baseColors = new List<Color>[objects.Count];

        sprites = new List<tk2dBaseSprite>[objects.Count];

        for (int i = 0; i < objects.Count; i++)
        {
            List<Color> baseColor = new List<Color>();

            List<tk2dBaseSprite> sprite = new List<tk2dBaseSprite>();

            // GetComponentsInChildren includes sprites on the object itself as well as on its
            // descendants.
            sprite.AddRange(objects[i].GetComponentsInChildren<tk2dBaseSprite>());

            sprites[i] = sprite;

            for (int j = 0; j < sprite.Count; j++)
            {
                baseColor.Add(sprite[j].color);
            }

            baseColors[i] = baseColor;
        }

        easeMethod = TweenHelper.EaseMethods[(int)ease];
    }

    protected override void LerpItem(float pRatio, int pIndex)
    {
        base.LerpItem(pRatio, pIndex);

        for (int i = 0; i < sprites[pIndex].Count; i++)
        {
            if (mode == Mode.Color)
            {
                // Color mode ignores the recorded colors, and Color.Lerp clamps pRatio to 0..1.
                sprites[pIndex][i].color = Color.Lerp(from, to, pRatio);
            }
            else if (mode == Mode.Tint)
            {
                // Tint mode multiplies the recorded color: for example, base (1,1,1,1) with a
                // blend of (1,0,0,1) gives (1,0,0,1).
                sprites[pIndex][i].color = baseColors[pIndex][i] * Color.Lerp(from, to, pRatio);
            }
        }
    }

    public void Reset()
    {
        // Before Init has run, sprites is null and Reset does nothing.
        if (sprites != null)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                for (int j = 0; j < sprites[i].Count; j++)
                {
                    sprites[i][j].color = baseColors[i][j];
                }
            }
        }
    }

    public void ForceRebuild()
    {
        if (sprites != null)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                for (int j = 0; j < sprites[i].Count; j++)
                {
                    sprites[i][j].ForceBuild();
                }
            }
        }
    }
}
