// Stand-in for UnityEngine (not the engine): MonoBehaviour's messages, coroutines and Invoke, and the
// frame loop that the host and the tests step with a fixed deltaTime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) {
					return;
				}
				isEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && gameObject.activeInHierarchy) {
					mb.Call(value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		float resumeTime;
		int resumeFrame;
		bool atEndOfFrame;
		Coroutine waitingOn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
			stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame) {
			if (done || endOfFrame != atEndOfFrame) {
				return false;
			}
			if (waitingOn != null) {
				return waitingOn.done;
			}
			return Time.frameCount >= resumeFrame && Time.time + 1e-4f >= resumeTime;
		}

		// Runs until the next yield that waits.
		internal void Advance() {
			waitingOn = null;
			atEndOfFrame = false;
			resumeTime = 0f;
			resumeFrame = 0;
			while (stack.Count > 0 && !done) {
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) {
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) {
					stack.Push((IEnumerator)current);
					continue;
				}
				if (current is Coroutine) {
					waitingOn = (Coroutine)current;
				} else if (current is WaitForSeconds) {
					resumeTime = Time.time + ((WaitForSeconds)current).seconds;
					resumeFrame = Time.frameCount + 1;
				} else if (current is WaitForEndOfFrame) {
					atEndOfFrame = true;
					resumeFrame = FrameLoop.inFrame ? Time.frameCount : Time.frameCount + 1;
				} else {
					resumeFrame = Time.frameCount + 1;
				}
				return;
			}
			done = true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		// The most derived method of that name, private ones and base classes' too, as Unity finds messages.
		internal static MethodInfo FindMethod(Type type, string name, bool withArgument) {
			(Type, string, bool) key = (type, name, withArgument);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int count = m.GetParameters().Length;
					if (m.Name == name && (count == 0 || (withArgument && count == 1))) {
						if (found == null || count == 1) {
							found = m;
						}
					}
				}
			}
			methods[key] = found;
			return found;
		}

		internal void Call(string name) {
			MethodInfo m = FindMethod(GetType(), name, false);
			if (m != null) {
				Invoke(m, null);
			}
		}

		internal bool CallMessage(string name, object value) {
			MethodInfo m = FindMethod(GetType(), name, true);
			if (m == null) {
				return false;
			}
			Invoke(m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return true;
		}

		/// <summary>
		/// An exception from a message or an Invoke is rethrown to the caller, so it stops Step and
		/// the rest of that frame; Unity instead logs it and goes on with the other behaviours.
		/// </summary>
		void Invoke(MethodInfo m, object[] args) {
			try {
				m.Invoke(this, args);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal void Activated() {
			if (!awoken) {
				awoken = true;
				Call("Awake");
				if (destroyed || !gameObject.activeInHierarchy) {
					return;
				}
			}
			if (enabled) {
				Call("OnEnable");
			}
		}

		internal void Deactivated() {
			if (awoken && enabled) {
				Call("OnDisable");
			}
			FrameLoop.coroutines.RemoveAll(c => {
				if (c.owner == this) {
					c.done = true;
					return true;
				}
				return false;
			});
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			FrameLoop.coroutines.Add(c);
			c.Advance();
			if (c.done) {
				FrameLoop.coroutines.Remove(c);
			}
			return c;
		}

		// The coroutine method of that name.
		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine((IEnumerator)FindMethod(GetType(), methodName, false).Invoke(this, null));
		}

		public void StopCoroutine(IEnumerator routine) {
			FrameLoop.Stop(c => c.owner == this && c.routine == routine);
		}

		public void StopCoroutine(Coroutine routine) {
			FrameLoop.Stop(c => c == routine);
		}

		public void StopAllCoroutines() {
			FrameLoop.Stop(c => c.owner == this);
		}

		public void Invoke(string methodName, float time) {
			FrameLoop.invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(this, new KeyValuePair<string, float>(methodName, Time.time + time)));
		}
	}

	// The frame loop: Start, Update, coroutines and Invoke, then WaitForEndOfFrame, as Unity orders them.
	public static class FrameLoop
	{
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
		internal static bool inFrame;

		public const float FixedDeltaTime = 0.02f;

		internal static void Stop(Predicate<Coroutine> match) {
			foreach (Coroutine c in coroutines.Where(c => match(c)).ToArray()) {
				c.done = true;
				coroutines.Remove(c);
			}
		}

		static bool Running(MonoBehaviour mb) {
			return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Only Start and Update run here, never FixedUpdate or LateUpdate, and Time.deltaTime is
		/// the value passed in rather than measured time as in Unity.
		/// </summary>
		public static void Step(float deltaTime = FixedDeltaTime) {
			inFrame = true;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (!mb.started && Running(mb)) {
					mb.started = true;
					mb.Call("Start");
				}
			}
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.started && Running(mb)) {
					mb.Call("Update");
				}
			}
			RunCoroutines(false);
			foreach (var invoke in invokes.ToArray()) {
				if (Time.time + 1e-4f >= invoke.Value.Value && invokes.Remove(invoke) && !invoke.Key.destroyed) {
					invoke.Key.Call(invoke.Value.Key);
				}
			}
			RunCoroutines(true);
			Input.EndFrame();
			inFrame = false;
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.Ready(endOfFrame)) {
					c.Advance();
					if (c.done) {
						coroutines.Remove(c);
					}
				}
			}
		}

		// Steps frames until the given game time has passed.
		public static void Run(float seconds) {
			float end = Time.time + seconds;
			while (Time.time + 1e-4f < end) {
				Step();
			}
		}
	}
}
