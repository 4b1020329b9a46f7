using UnityEngine;

namespace ExtensionMethods
{
	public static class RectTransformExtensions
	{
		// The rect around the centre pivot, in world space.
		public static Rect GetWorldRect(this RectTransform rt)
		{
			Vector3 min = rt.TransformPoint(rt.sizeDelta * -0.5f), max = rt.TransformPoint(rt.sizeDelta * 0.5f);
			return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
		}
	}
}
