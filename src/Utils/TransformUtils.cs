/*
 * Gives a RectTransform's rect height, read fresh on each call.
 */
using UnityEngine;

namespace Utils
{
	public static class TransformUtils
	{
		public static float GetRectHeight(RectTransform rectTransform)
		{
			return rectTransform.rect.height;
		}
	}
}
