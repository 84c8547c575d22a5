// Stand-in for the HOTween tweening library (namespace Holoville.HOTween): tweens of a named field or
// property over game time, with loops, ids, Kill and OnComplete, stepped by the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInCubic,
		EaseOutQuad,
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
	}

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal int intId = -1;
		internal EaseType ease;
		internal int loops = 1;
		internal LoopType loopType;
		internal Action onComplete;

		public TweenParms Prop(string name, object endValue) {
			props.Add(new KeyValuePair<string, object>(name, endValue));
			return this;
		}

		public TweenParms IntId(int id) {
			intId = id;
			return this;
		}

		public TweenParms Ease(EaseType easeType) {
			ease = easeType;
			return this;
		}

		public TweenParms Loops(int count, LoopType type) {
			loops = count;
			loopType = type;
			return this;
		}

		public TweenParms OnComplete(Action callback) {
			onComplete = callback;
			return this;
		}
	}

	public class Tweener
	{
		internal readonly object target;
		internal readonly float duration;
		internal readonly TweenParms parms;
		readonly List<MemberInfo> members = new List<MemberInfo>();
		readonly List<object> starts = new List<object>();
		float elapsed;
		internal bool killed;

		internal Tweener(object target, float duration, TweenParms parms) {
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			foreach (KeyValuePair<string, object> prop in parms.props) {
				MemberInfo m = (MemberInfo)target.GetType().GetProperty(prop.Key) ?? target.GetType().GetField(prop.Key);
				members.Add(m);
				starts.Add(Get(m));
			}
		}

		object Get(MemberInfo m) {
			return m is PropertyInfo ? ((PropertyInfo)m).GetValue(target) : ((FieldInfo)m).GetValue(target);
		}

		void Set(MemberInfo m, object value) {
			if (m is PropertyInfo) {
				((PropertyInfo)m).SetValue(target, value);
			} else {
				((FieldInfo)m).SetValue(target, value);
			}
		}

		static object Lerp(object a, object b, float t) {
			if (a is Vector3) {
				return Vector3.Lerp((Vector3)a, (Vector3)b, t);
			}
			if (a is Color) {
				return Color.Lerp((Color)a, (Color)b, t);
			}
			// Only Vector3, Color and float blend here; any other value type fails on the float
			// cast, whereas HOTween's plugins also tween ints, Vector2 and more.
			return (float)a + ((float)b - (float)a) * t;
		}

		// Eases are not shaped: values move linearly and end where the tween says.
		internal void Step(float deltaTime) {
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if (unityTarget != null && !unityTarget) {
				killed = true;
				return;
			}
			elapsed += deltaTime;
			int loop = duration > 0f ? (int)(elapsed / duration) : parms.loops;
			bool finished = parms.loops >= 0 && loop >= parms.loops;
			float t = finished ? 1f : (duration > 0f ? (elapsed - loop * duration) / duration : 1f);
			if (finished && parms.loopType == LoopType.Yoyo && parms.loops % 2 == 0) {
				t = 0f;
			} else if (!finished && parms.loopType == LoopType.Yoyo && loop % 2 == 1) {
				t = 1f - t;
			}
			for (int i = 0; i < members.Count; i++) {
				Set(members[i], Lerp(starts[i], parms.props[i].Value, t));
			}
			if (finished) {
				killed = true;
				if (parms.onComplete != null) {
					parms.onComplete();
				}
			}
		}
	}

	public static class HOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		static GameObject runner;

		public static Tweener To(object target, float duration, TweenParms parms) {
			if (runner == null || !runner) {
				runner = new GameObject("HOTween");
				runner.AddComponent<HOTweenRunner>();
			}
			Tweener tweener = new Tweener(target, duration, parms);
			tweens.Add(tweener);
			return tweener;
		}

		public static int Kill(int intId) {
			return tweens.RemoveAll(t => {
				if (t.parms.intId == intId) {
					t.killed = true;
					return true;
				}
				return false;
			});
		}
	}

	class HOTweenRunner : MonoBehaviour
	{
		void Update() {
			foreach (Tweener t in HOTween.tweens.ToArray()) {
				if (!t.killed) {
					t.Step(Time.deltaTime);
				}
			}
			HOTween.tweens.RemoveAll(t => t.killed);
		}
	}
}
