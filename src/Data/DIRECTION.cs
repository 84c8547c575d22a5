/*
 * Six single-bit hexagon directions, clockwise from UP, combinable as flags.
 */
namespace Data {
	[System.Flags]
	public enum DIRECTION {
		NONE = 0,
		A = 1,
		B = 2,
		C = 4,
		D = 8,
		E = 16,
		F = 32,

		UP = A,
		UP_RIGHT = B,
		DOWN_RIGHT = C,
		DOWN = D,
		DOWN_LEFT = E,
		UP_LEFT = F,
	}
}
