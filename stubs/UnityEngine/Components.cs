// Stand-in for UnityEngine (not the engine): Camera, Renderer, Collider, Animator and TextMesh. There is
// no renderer: they hold the state the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
	// One fixed orthographic mapping for every camera: 50 screen pixels a world unit, the world origin
	// at the centre of a 720 x 1280 screen.
	public class Camera : Behaviour
	{
		public const float PixelsPerUnit = 50f;
		public static readonly Vector3 ScreenCentre = new Vector3(360f, 640f, 0f);

		public Vector3 ScreenToWorldPoint(Vector3 screen) {
			return new Vector3((screen.x - ScreenCentre.x) / PixelsPerUnit, (screen.y - ScreenCentre.y) / PixelsPerUnit, screen.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world) {
			return new Vector3(world.x * PixelsPerUnit + ScreenCentre.x, world.y * PixelsPerUnit + ScreenCentre.y, world.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Vector3 size = new Vector3(1.2f, 1.2f, 0f);

		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 size = new Vector3(1.2f, 1.2f, 0f);

		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	// There are no clips: the animator records the state played and the triggers set.
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string state = "";
		public readonly List<string> triggers = new List<string>();

		public void Play(string stateName) { state = stateName; }
		public void SetTrigger(string triggerName) { triggers.Add(triggerName); }

		public void Rebind() {
			state = "";
			triggers.Clear();
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
