/*
 * Tile views of the hexagon board and their input. Tile stores a tile's numbers and keeps its
 * child objects in step through its setters: each sum-side setter shows or hides that clue,
 * FixedDiceNumber shows the fixed die, and ResetBoardTile clears them all through the same
 * setters. TileInputManager turns mouse messages on a tile's object into static events that carry
 * the Tile, filtered by which button is held. Because the events are static, one set of handlers
 * serves every tile.
 */
using System;
using UnityEngine;

/// <summary>
/// Any type but SUCCESS and FAIL gets the default color.
/// </summary>
public enum SUM_BG_TYPE {
	DEFAULT,
	SUCCESS,
	FAIL,
}

/// <summary>
/// A place on the 7 x 9 board.
/// </summary>
public struct Point {
	public int x;
	public int y;

	public Point(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public int X { get { return x; } }
	public int Y { get { return y; } }

	public override string ToString() {
		return string.Format("({0}, {1})", x, y);
	}
}

/// <summary>
/// A hexagon tile: its die, fixed die, mirror, background and the six sum clues around it.
/// </summary>
public class Tile : MonoBehaviour {
	public GameObject bgTile;
	public GameObject dice;
	public GameObject fixedDice;
	public GameObject mirror;

	public GameObject sumUp;
	public GameObject sumUpRight;
	public GameObject sumDownRight;
	public GameObject sumDown;
	public GameObject sumDownLeft;
	public GameObject sumUpLeft;

	/// <summary>
	/// Setting these fields directly does not show or hide the clue objects; the properties below
	/// do.
	/// </summary>
	public int sumUpNumber;
	public int sumUpRightNumber;
	public int sumDownRightNumber;
	public int sumDownNumber;
	public int sumDownLeftNumber;
	public int sumUpLeftNumber;

	public int fixedDiceNumber;
	public int mirrorGroupNumber;
	public bool isActive;
	public int answer;
	public int number;

	/// <summary>
	/// These are properties, so Unity does not serialize them with the fields.
	/// </summary>
	public Point PT { get; set; }
	public int Index { get; set; }
	public int MysteryGroupNumber { get; set; }

	/// <summary>
	/// ShowSum gives back its value, so each setter stores what it was given.
	/// </summary>
	public int SumUpNumber { get { return sumUpNumber; } set { sumUpNumber = ShowSum(sumUp, value); } }
	public int SumUpRightNumber { get { return sumUpRightNumber; } set { sumUpRightNumber = ShowSum(sumUpRight, value); } }
	public int SumDownRightNumber { get { return sumDownRightNumber; } set { sumDownRightNumber = ShowSum(sumDownRight, value); } }
	public int SumDownNumber { get { return sumDownNumber; } set { sumDownNumber = ShowSum(sumDown, value); } }
	public int SumDownLeftNumber { get { return sumDownLeftNumber; } set { sumDownLeftNumber = ShowSum(sumDownLeft, value); } }
	public int SumUpLeftNumber { get { return sumUpLeftNumber; } set { sumUpLeftNumber = ShowSum(sumUpLeft, value); } }

	public int Answer {
		get { return answer; }
		set { answer = value; }
	}

	/// <summary>
	/// A fixed die shows its number and cannot be moved; 0 takes it away.
	/// </summary>
	public int FixedDiceNumber {
		get { return fixedDiceNumber; }
		set {
			fixedDiceNumber = value;
			fixedDice.SetActive(value != 0);
			// The sprite name is built from the number, so 3 shows "block_Fixing03".
			fixedDice.GetComponent<tk2dSprite>().spriteName = "block_Fixing0" + value;
		}
	}

	/// <summary>
	/// A sum clue shows only when it has a number.
	/// </summary>
	static int ShowSum(GameObject sum, int value) {
		// A clue with 0 or less is hidden; its text is still set.
		sum.SetActive(value > 0);
		sum.transform.Find("Number").GetComponent<TextMesh>().text = value.ToString();
		return value;
	}

	public void SetMirrorTile(int group, string spriteName) {
		mirrorGroupNumber = group;
		// Group 0 hides the mirror; the sprite name is set in either case.
		mirror.SetActive(group != 0);
		mirror.GetComponent<tk2dSprite>().spriteName = spriteName;
	}

	public virtual void ResetBoardTile() {
		isActive = false;
		Answer = 0;
		number = 0;
		// Going through the setters makes the reset hide the fixed die, mirror and each clue.
		FixedDiceNumber = 0;
		SetMirrorTile(0, CommonFunc.GetMirrorName(0));
		MysteryGroupNumber = 0;
		dice.SetActive(false);
		SumUpNumber = 0;
		SumUpRightNumber = 0;
		SumDownRightNumber = 0;
		SumDownNumber = 0;
		SumDownLeftNumber = 0;
		SumUpLeftNumber = 0;
	}

	public Color GetSumBgColor(SUM_BG_TYPE type) {
		switch (type) {
		case SUM_BG_TYPE.SUCCESS:
			// Each channel is divided by 255 into Unity's 0..1 range, with full alpha.
			return new Color(176f / 255f, 226f / 255f, 73f / 255f, 1f);
		case SUM_BG_TYPE.FAIL:
			return new Color(230f / 255f, 29f / 255f, 29f / 255f, 1f);
		default:
			return new Color(60f / 255f, 60f / 255f, 60f / 255f, 1f);
		}
	}
}

/// <summary>
/// Raises the mouse events of the tile it is on, as BlockInputManager does for blocks.
/// </summary>
public class TileInputManager : MonoBehaviour {
	/// <summary>
	/// These are shared by all tiles; a handler added here hears every tile.
	/// </summary>
	public static Action<Tile> OnMouseDownEvent;
	public static Action OnMouseDragEvent;
	public static Action OnMouseUpEvent;
	public static Action<Tile> OnMouseLeftOverEvent;
	public static Action<Tile> OnMouseRightOverEvent;
	public static Action<Tile> OnMouseWheelEvent;

	void OnMouseDown() {
		// Raised only while the left button is held, as the host sets it before sending
		// OnMouseDown.
		if (Input.GetMouseButton(0) && OnMouseDownEvent != null) {
			OnMouseDownEvent(GetComponent<Tile>());
		}
	}

	void OnMouseDrag() {
		if (OnMouseDragEvent != null) {
			OnMouseDragEvent();
		}
	}

	void OnMouseUp() {
		if (Input.GetMouseButtonUp(0) && OnMouseUpEvent != null) {
			OnMouseUpEvent();
		}
	}

	void OnMouseOver() {
		// The checks are independent, so one call can raise the left, right and wheel events
		// together.
		if (Input.GetMouseButton(0) && OnMouseLeftOverEvent != null) {
			OnMouseLeftOverEvent(GetComponent<Tile>());
		}
		if (Input.GetMouseButton(1) && OnMouseRightOverEvent != null) {
			OnMouseRightOverEvent(GetComponent<Tile>());
		}
		// Any nonzero scroll counts; only the tile is passed, not the direction.
		if (Input.GetAxis("Mouse ScrollWheel") != 0f && OnMouseWheelEvent != null) {
			OnMouseWheelEvent(GetComponent<Tile>());
		}
	}
}
