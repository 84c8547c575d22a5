using Holoville.HOTween;
using UnityEngine;

namespace PriveLio.Extensions {
	public static class GameObjectBlinkExtension {
		/// <summary>
		/// Shows the object, blinks its sprite down to the alpha and back, count times over the time,
		/// and hides it again.
		/// </summary>
		public static void Blink2(this GameObject go, int count, float time, float alpha) {
			go.SetActive(true);
			tk2dSprite sprite = go.GetComponent<tk2dSprite>();
			if (sprite == null) {
				return;
			}
			Color c = sprite.color;
			HOTween.To(sprite, time / (2 * count), new TweenParms()
				.Prop("color", new Color(c.r, c.g, c.b, alpha))
				.Loops(2 * count, LoopType.Yoyo)
				.OnComplete(() => go.SetActive(false)));
		}
	}
}
