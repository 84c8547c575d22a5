using System;
using Holoville.HOTween;
using UnityEngine;

public static class GameObjectExtensions {
	/// <summary>
	/// Fades the object's sprite or text in from transparent to the given alpha over the time.
	/// </summary>
	public static void FadeIn(this GameObject go, float time, float alpha, Action callback) {
		object target = (object)go.GetComponent<tk2dSprite>() ?? go.GetComponent<TextMesh>();
		if (target == null) {
			if (callback != null) {
				callback();
			}
			return;
		}
		System.Reflection.FieldInfo colorField = target.GetType().GetField("color");
		Color color = (Color)colorField.GetValue(target);
		colorField.SetValue(target, new Color(color.r, color.g, color.b, 0f));
		HOTween.To(target, time, new TweenParms().Prop("color", new Color(color.r, color.g, color.b, alpha)).OnComplete(callback));
	}

	/// <summary>
	/// Grows the object to the scale and back, count times over the time.
	/// </summary>
	public static void Bounce(this GameObject go, float time, int count, float scale, Action callback) {
		HOTween.To(go.transform, time / (2 * count), new TweenParms()
			.Prop("localScale", go.transform.localScale * scale)
			.Loops(2 * count, LoopType.Yoyo)
			.OnComplete(callback));
	}
}
