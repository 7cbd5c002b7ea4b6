/*
 * Tints every child sprite by its own color times a tint. The colors are captured on the first
 * call, so tints replace one another instead of piling up.
 */
using UnityEngine;

public class tk2dGroup : MonoBehaviour
{
	private tk2dBaseSprite[] _sprites;
	private Color[] _colors;

	public void Tint(Color pColor)
	{
		if (_sprites == null)
		{
			// Inactive sprites are included, but sprites added after the first call are never
			// tinted.
			_sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
			_colors = new Color[_sprites.Length];
			for (int i = 0; i < _sprites.Length; i++)
			{
				_colors[i] = _sprites[i].color;
			}
		}

		for (int i = 0; i < _sprites.Length; i++)
		{
			_sprites[i].color = _colors[i] * pColor;
		}
	}
}
