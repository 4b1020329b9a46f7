// Stand-in for DOTween: the shortcut extensions on Transform, RectTransform and Image.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// DOTween's DOMove, DOMoveX and DOAnchorPos also take an optional snapping flag; this stub
		/// has none.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
			new Tweener(t, () => t.position, v => t.position = v, endValue, duration);

		public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
			new Tweener(t, () => new Vector3(t.position.x, 0, 0), v => t.position = new Vector3(v.x, t.position.y, t.position.z), new Vector3(endValue, 0, 0), duration);

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
			new Tweener(t, () => t.localScale, v => t.localScale = v, endValue, duration);

		public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

		public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
			new Tweener(t, () => new Vector3(t.localScale.x, 0, 0), v => t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z), new Vector3(endValue, 0, 0), duration);

		/// <summary>
		/// DOTween's DOPunchScale also takes optional vibrato and elasticity arguments; in this
		/// stub the shake count and decay are fixed.
		/// </summary>
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration) =>
			new Tweener(t, () => t.localScale, v => t.localScale = v, punch, duration, true);

		public static int DOComplete(this Component target) => DOTween.Complete(target);

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) =>
			new Tweener(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);

		public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) =>
			new Tweener(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

		public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
			new Tweener(image, () => new Vector3(image.fillAmount, 0, 0), v => image.fillAmount = v.x, new Vector3(Mathf.Clamp01(endValue), 0, 0), duration);

		public static Tweener DOFade(this Image image, float endValue, float duration) =>
			new Tweener(image, () => new Vector3(image.color.a, 0, 0), v =>
			{
				Color c = image.color;
				c.a = v.x;
				image.color = c;
			}, new Vector3(endValue, 0, 0), duration);
	}
}
