/*
 * Builds a 7-column by 9-row hexagonal puzzle board from the current level's tile records, and
 * defines the numbered blocks the player drags onto it. Block wraps a pooled sprite with snap and
 * pulsing tweens, and BlockInputManager forwards mouse events on a block to static callbacks that
 * other code subscribes to. Board owns the pooled tiles, which it keeps in a list indexed by y * 7
 * + x. It links every sum clue to the line of tiles it covers, fades the board in, and later
 * answers clear, hint, mystery-group and guide-icon queries against that list. GenerateBoardTiles
 * must run before the queries, and ClearBoardTile returns the tiles to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using Data;

public class Block : BMRecycler {
	public tk2dSprite sprite;
	public tk2dSprite shadow;
	public int number;
	private bool isSnapping;

	public bool IsSnapping { get { return isSnapping; } }

	public void SetBlock(int num) {
		sprite.spriteName = "block_0" + num;
		number = num;
	}

	/// <summary>
	/// Marks the block as snapping until the 0.2 second tween to pos finishes. The tween id is the
	/// transform's instance id, so other code can find or kill it by that id.
	/// </summary>
	public Tweener SnapTo(Vector3 pos, bool success) {
		isSnapping = true;
		Vector3 outPos = pos;

		TweenParms tweenParms = new TweenParms()
		.Prop("position", outPos)
		.IntId(this.transform.GetInstanceID())
		.Ease(EaseType.EaseOutQuad)
		.OnComplete(delegate() {
			isSnapping = false;
		});
		return HOTween.To(this.transform, 0.2f, tweenParms);
	}

	public void StartSelectAnimation() {
		Color c = new Color(1f, 1f, 1f, 0.64705884f);
		// Both the sprite and the shadow tween use the sprite transform's id, so the single Kill
		// in StopSelectAnimation stops both loops. The yoyo loop fades alpha back and forth
		// between 1 and about 0.65.
		TweenParms tweenParms = new TweenParms()
		.Prop("color", c)
		.IntId(this.sprite.transform.GetInstanceID())
		.Ease(EaseType.Linear)
		.Loops(-1, LoopType.Yoyo);

		HOTween.To(this.sprite, 1.0f, tweenParms);
		HOTween.To(this.shadow, 1.0f, tweenParms);
	}

	public void StopSelectAnimation() {
		HOTween.Kill(this.sprite.transform.GetInstanceID());
		// Killing the tween leaves the colour wherever the loop stopped, so full opacity is
		// restored by hand.
		this.sprite.color = new Color(1f, 1f, 1f, 1f);
		this.shadow.color = new Color(1f, 1f, 1f, 1f);
	}

	public void Abandon() {
		BMPool.Abandon(gameObject);
	}
}

/// <summary>
/// The events are static, so one subscriber receives input from every block that carries this
/// component.
/// </summary>
public class BlockInputManager : MonoBehaviour {
	public static System.Action<Block> OnMouseDownEvent;
	public static System.Action OnMouseDragEvent;
	public static System.Action OnMouseUpEvent;

	void OnMouseDown() {
		// Only a press with the left button held is reported. Drag events below fire whatever
		// button is used.
		if(Input.GetMouseButton(0) && OnMouseDownEvent  != null) {
			OnMouseDownEvent(transform.GetComponent<Block>());
		}
	}

	void OnMouseDrag() {
		if(OnMouseDragEvent != null) {
			OnMouseDragEvent();
		}
	}

	void OnMouseUp() {
		if(Input.GetMouseButtonUp(0) && OnMouseUpEvent != null) {
			OnMouseUpEvent();
		}
	}
}

public class Board : MonoBehaviour {
	public float boardWidth;
	public float boardHeight;
	public float boardRatio = 1;
	public Transform blockBoard;
	public int boardActiveMaxTileX;
	public int boardActiveMaxTileY;
	public int maxMysteryGroupNumber;
	public BoardTile lastPlaceTile;
	public Point Size { get; private set; }
	public Point BoardSize { get; private set; }

	private List<BoardTile> tiles = new List<BoardTile>();
	private List<Block> blocks = new List<Block>();
	private List<BMRecycler> plusIcons = new List<BMRecycler>();
	private IEnumerator createBoardCoroutine;

	/// <summary>
	/// Creates all 63 tiles, but only those listed in tileInfos are set up and counted as active.
	/// The walk relies on tileInfos being sorted by ascending index.
	/// </summary>
	public void GenerateBoardTiles(System.Action callback = null) {
		// The tile positions and the later bounds are computed with the board at the origin.
		transform.position = Vector3.zero;

		var tileInfos = DataContainer<Root>.Data.currentLevel.tileInfos;
		int n = 0;
		for(int y = 0; y <= 8; y++) {
			for(int x = 0; x <= 6; x++) {
				BoardTile boardTile = BMPool.GetItem<BoardTile>("BoardTile", transform);
				Vector3 boardTilePos = CalcTilePosition(x, y);
				boardTile.transform.localPosition = boardTilePos;
				boardTile.PT = new Point(x, y);
				boardTile.Index = y * 7 + x;
				tiles.Add(boardTile);

				// The two-pointer merge advances n only on a match. For example, with records for
				// indices 3 and 9, tiles 0 to 2 are skipped, tile 3 consumes record 0, and tile 9
				// consumes record 1.
				if(n < tileInfos.Length && tileInfos[n].index == boardTile.Index) {
					boardTile.InitBoardTile(tileInfos[n].sumArea);
					boardTile.isActive = tileInfos[n].isActive;
					boardTile.answer = tileInfos[n].answer;
					boardTile.FixedDiceNumber = tileInfos[n].fixedDice;
					boardTile.SetMirrorTile(tileInfos[n].mirrorGroup, CommonFunc.GetMirrorName(tileInfos[n].mirrorGroup));
					boardTile.MysteryGroupNumber = tileInfos[n].mysteryGroup;
					if(maxMysteryGroupNumber < boardTile.MysteryGroupNumber) {
						maxMysteryGroupNumber = boardTile.MysteryGroupNumber;
					}

					if(tileInfos[n].record.UsedHint) {
						boardTile.usedHint = true;
					}

					// This runs once for each matched tile. A scripted target tile is only marked
					// on a call made after it has been added and set active, because GetTile
					// returns null until then.
					SetAssistHint();

					if(boardActiveMaxTileX < x) {
						boardActiveMaxTileX = x;
					}

					if(boardActiveMaxTileY < y) {
						boardActiveMaxTileY = y;
					}
						
					boardTile.gameObject.SetActive(true);
					n++;
				} else {
					boardTile.gameObject.SetActive(false);
				}
			}
		}

		// Sum lines are built in a second pass because the walk reaches neighbours in any
		// direction, and those tiles must already exist and have their active flag and mystery
		// group set.
		n = 0;
		for(int i = 0; i < tiles.Count; i++) {
			BoardTile boardTile = tiles[i];
			if(n < tileInfos.Length && tileInfos[n].index == boardTile.Index) {
				UpdateSumList(boardTile);
				n++;

				if(boardTile.MysteryGroupNumber > 0) {
					UpdateMysteryZone(boardTile);
				}
			}
		}

		// The bounds are measured while the tiles are still active, since inactive objects are
		// skipped. The tiles are then hidden so the coroutine can fade them in one by one.
		SetBoardPositionAndScale();

		for(int i = 0; i < tiles.Count; i++) {
			tiles[i].gameObject.SetActive(false);
		}

		createBoardCoroutine = CoCreateBoardAnimation(callback);

		StartCoroutine(createBoardCoroutine);
	}

	/// <summary>
	/// GetBoundsRecursive with keepCenter returns the bounds centre reflected through the board's
	/// position. The board moves there, then shifts up by 1.7, down by the 1.3 header allowance,
	/// and up by the banner height.
	/// </summary>
	public void SetBoardPositionAndScale(bool isTutorial = false) {
		Bounds bounds = GetBoundsRecursive(this.gameObject, true);
		float bannerHeight = CommonFunc.GetBannerHeightInWorld(0);
		float headerHeight = 1.3f;
		float _y = 1.7f;

		transform.position = new Vector3(bounds.center.x, bounds.center.y + _y + bannerHeight - headerHeight, 0);
	}

	/// <summary>
	/// Columns are 1.616 * 0.73 + 0.02 = 1.19968 apart and rows 0.866 * 1.616 + 0.02 = 1.419456
	/// apart. Even columns are raised by 0.699728, which is half of 1.399456, giving the staggered
	/// hex layout. For example, tile (1, 2) sits at (1.19968, 2.838912).
	/// </summary>
	private Vector3 CalcTilePosition(int x, int y) {
		Vector3 tilePos = Vector3.zero;
		tilePos.x = x * 1f * 1.616f * 0.73f + x * 0.02f;

		if(x % 2 == 0) {
			tilePos.y = 0.699728f + (y * 0.866f * 1.616f) + y * 0.02f;
		} else {
			tilePos.y = y * 0.866f * 1.616f + y * 0.02f;
		}

		return tilePos;
	}

	/// <summary>
	/// Runs only once; the five blocks numbered 1 to 5 are kept in slots 0 to 4.
	/// </summary>
	public void InitBoardBlock() {
		if(blocks.Count > 0) {
			return ;
		}

		for(int i = 1; i <= 5; i++) {
			blocks.Add(GenerateBlock(i));
		}
	}

	public void RefreshBoardBlock(Block block) {
		if(blocks.Count == 0) {
			return ;
		}

		// Blocks are 1-based: block 3 replaces slot 2.
		int blockNum = block.number - 1;
		blocks[blockNum] = block;
	}

	public Block GenerateBlock(int number) {
		float initX = -4f;
		Block block = BMPool.GetItem<Block>("Block", blockBoard);
		// Blocks sit 2 units apart starting at x = -4, so blocks 1 to 5 land at -4, -2, 0, 2 and
		// 4.
		block.transform.localPosition = new Vector3(initX + 2f* (number-1), 2.615f, 0);
		block.name = "Block_0" + number;
		block.SetBlock(number);

		return block;
	}

	/// <summary>
	/// Compares only x and y and returns the first tile in list order within 0.8 world units of
	/// pos, or null.
	/// </summary>
	public BoardTile GetTileByPos(Vector3 pos) {
		for(int i = 0 ; i < tiles.Count; i++) {
			Vector3 myPos = new Vector3(pos.x, pos.y, 0);
			Vector3 tilePos = new Vector3(tiles[i].transform.position.x, tiles[i].transform.position.y, 0);

			float distance = Vector3.Distance(myPos, tilePos);

			if(distance <= 0.8f) {
				return tiles[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns null when the position is off the 7x9 grid, the tile is inactive, or the tile
	/// belongs to a different mystery group. Sum lines therefore never cross into another group.
	/// </summary>
	public BoardTile GetTile(int x, int y, int mysteryGroup) {
		if(x < 0 || y < 0 ||  x > 6 || y > 8) {
			return null;
		}
		int tileIdx = y * 7 + x;

		if(tileIdx < tiles.Count) {
			if(tiles[tileIdx].isActive) {
				if(mysteryGroup == tiles[tileIdx].MysteryGroupNumber) {
					return tiles[tileIdx];
				} else {
					return null;
				}
			} else {
				return null;
			}
		} else {
			return null;
		}
	}

	public Block GetBlock(int number) {
		if(number < 1 || number > blocks.Count)  {
			return null;
		}

		return blocks[number - 1];
	}

	/// <summary>
	/// Each clue collects its line by walking in the opposite direction. For example, an "up" clue
	/// walks DOWN from the clue tile, and an "up-right" clue walks DOWN_LEFT.
	/// </summary>
	public void UpdateSumList(BoardTile boardTile) {
		if(boardTile.SumUpNumber > 0) {
			SearchBoardTile(boardTile, DIRECTION.DOWN, ref boardTile.upDirLists);
		}

		if(boardTile.SumUpRightNumber > 0) {
			SearchBoardTile(boardTile, DIRECTION.DOWN_LEFT, ref boardTile.upRightDirLists);
		}

		if(boardTile.SumDownRightNumber > 0) {
			SearchBoardTile(boardTile, DIRECTION.UP_LEFT, ref boardTile.downRightDirLists);
		}

		if(boardTile.SumDownNumber > 0) {
			SearchBoardTile(boardTile, DIRECTION.UP, ref boardTile.downDirLists);
		}

		if(boardTile.SumDownLeftNumber > 0) {
			SearchBoardTile(boardTile, DIRECTION.UP_RIGHT, ref boardTile.downLeftDirLists);
		}

		if(boardTile.SumUpLeftNumber > 0) {
			SearchBoardTile(boardTile, DIRECTION.DOWN_RIGHT, ref boardTile.upLeftDirLists);
		}
	}

	/// <summary>
	/// Appends tiles recursively until GetTile returns null. lists[0] is always the clue tile, and
	/// each tile on the line records that clue tile as a parent once.
	/// </summary>
	public void SearchBoardTile(BoardTile boardTile, DIRECTION dir, ref List<BoardTile> lists) {
		lists.Add(boardTile);

		if(boardTile != null) {		
			if(!boardTile.parentSumTile.Contains(lists[0])) {
				boardTile.parentSumTile.Add(lists[0]);
			}
		}

		BoardTile nextTile = null;
		switch(dir) {
		case DIRECTION.UP:
			nextTile = GetTile(boardTile.PT.x, boardTile.PT.y + 1, boardTile.MysteryGroupNumber);
			break;

		case DIRECTION.UP_RIGHT:
			// Because even columns sit half a row higher, their up-right neighbour is on row y +
			// 1. From (2, 3) that is (3, 4), while from odd (3, 3) it is (3, 3)'s right neighbour
			// (4, 3).
			if(boardTile.PT.x % 2 == 0) {
				nextTile = GetTile(boardTile.PT.x + 1, boardTile.PT.y + 1, boardTile.MysteryGroupNumber);
			} else {
				nextTile = GetTile(boardTile.PT.x + 1, boardTile.PT.y, boardTile.MysteryGroupNumber);
			}
			break;

		case DIRECTION.DOWN_RIGHT:
			if(boardTile.PT.x % 2 == 0) {
				nextTile = GetTile(boardTile.PT.x + 1, boardTile.PT.y, boardTile.MysteryGroupNumber);
			} else {
				nextTile = GetTile(boardTile.PT.x + 1, boardTile.PT.y - 1, boardTile.MysteryGroupNumber);
			}
			break;

		case DIRECTION.DOWN:
			nextTile = GetTile(boardTile.PT.x, boardTile.PT.y - 1, boardTile.MysteryGroupNumber);
			break;

		case DIRECTION.DOWN_LEFT:
			if(boardTile.PT.x % 2 == 0) {
				nextTile = GetTile(boardTile.PT.x - 1, boardTile.PT.y, boardTile.MysteryGroupNumber);
			} else {
				nextTile = GetTile(boardTile.PT.x - 1, boardTile.PT.y - 1, boardTile.MysteryGroupNumber);
			}
			break;

		case DIRECTION.UP_LEFT:
			if(boardTile.PT.x % 2 == 0) {
				nextTile = GetTile(boardTile.PT.x - 1, boardTile.PT.y + 1, boardTile.MysteryGroupNumber);
			} else {
				nextTile = GetTile(boardTile.PT.x - 1, boardTile.PT.y, boardTile.MysteryGroupNumber);
			}
			break;
		}

		if(nextTile == null) {
			return ;
		}

		SearchBoardTile(nextTile, dir, ref lists);
	}

	/// <summary>
	/// The board counts as solved when every active tile either has a fixed dice value or a
	/// positive number, and every sum clue it carries is complete.
	/// </summary>
	public bool IsClear() {
		for(int i = 0; i < tiles.Count; i++) {
			if(tiles[i].isActive) {
				if(tiles[i].FixedDiceNumber == 0 && tiles[i].number <= 0) {
					return false;
				}

				if(tiles[i].IsSumArea && !tiles[i].IsSumAllComplete) {
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Lights active tiles from the highest index down, 0.1 seconds apart, then waits another 0.3
	/// seconds before the callback.
	/// </summary>
	public IEnumerator ShowClearEffect(System.Action callback) {
		BMSoundHelper.Play("all_match", false);

		for(int i = tiles.Count - 1; i >= 0; i--) {
			if(tiles[i].isActive) {
				tiles[i].TurnOnClearEffect();
				yield return new WaitForSeconds(0.1f);
			}

		}

		yield return new WaitForSeconds(0.3f);

		if(callback != null) {
			callback();
		}

	}

	/// <summary>
	/// Uses the same test as IsClear, restricted to tiles whose mystery group matches.
	/// </summary>
	public bool IsClearMysteryGroup(int mysteryGroupNumber) {
		for(int i = 0; i < tiles.Count; i++) {
			if(tiles[i].MysteryGroupNumber != mysteryGroupNumber) {
				continue ;
			}

			if(tiles[i].isActive) {
				if(tiles[i].FixedDiceNumber == 0 && tiles[i].number <= 0) {
					return false;
				}

				if(tiles[i].IsSumArea && !tiles[i].IsSumAllComplete) {
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// The order is: the fixed tutorial tile, then a tile near the last placement, then the first
	/// hintable tile on the shortest sum lines, then the first hintable tile in level order, and
	/// finally null.
	/// </summary>
	public BoardTile UseHint() {
		if(TutorialOverlayHandler.IsActive() &&
			TutorialOverlayHandler.GetActiveTutorialId() == "CoPlayTutorial_5") {

			BoardTile tile = GetTile(2, 3, 0);
			tile.SetHint();
			return tile;
		}

		if(lastPlaceTile != null) {
			BoardTile tile = GetHintTileInSumList();
			if(tile != null) {
				tile.SetHint();
				return tile;
			}
		}

		var tileInfos = DataContainer<Root>.Data.currentLevel.tileInfos;
		List<List<BoardTile>> sumLists = new List<List<BoardTile>>();
		for(int i = 0; i < tileInfos.Length; i++) {
			int index = tileInfos[i].index;
			sumLists.AddRange(tiles[index].GetSumList());
		}

		// OrderBy is stable, so lists of equal length keep their level order.
		List<List<BoardTile>> orderedsumLists = sumLists.OrderBy(x => x.Count).ToList();
		for(int i = 0; i < orderedsumLists.Count; i++) {
			for(int j = 0; j < orderedsumLists[i].Count; j++) {
				BoardTile tile = orderedsumLists[i][j];
				if(tile.CanUseHint) {
					tile.SetHint();
					return tile;
				}
			}
		}

		for(int i = 0; i < tileInfos.Length; i++) {
			int index = tileInfos[i].index;
			if(tiles[index].CanUseHint) {
				tiles[index].SetHint();
				return tiles[index];
			}
		}

		return null;
	}

	public bool AvailableHint() {
		var tileInfos = DataContainer<Root>.Data.currentLevel.tileInfos;
		bool isAvailableHint = false;

		for(int i = 0; i < tileInfos.Length; i++) {
			int index = tileInfos[i].index;
			if(tiles[index].CanUseHint) {
				isAvailableHint = true;
				break;
			}
		}

		return isAvailableHint;
	}

	private Color GetMirrorColor(int mirrorGroupNumber) {
		Color c = Color.white;
		if(mirrorGroupNumber == 1) {
			c = new Color(1f, 0, 0, 1);
		} else if(mirrorGroupNumber == 2) {
			c = new Color(1f, 0.6f, 0, 1);
		} else if(mirrorGroupNumber == 3) {
			c = new Color(1f, 1f, 1f, 1);
		} else if(mirrorGroupNumber == 4) {
			c = new Color(0.03529412f, 0, 1f, 1);
		} else {
			c = new Color(0.30980393f, 0, 0.28627452f, 1);
		}

		return c;
	}

	/// <summary>
	/// Group 0 is never matched, so asking for group 0 returns an empty list.
	/// </summary>
	public List<BoardTile> FindSameMirrorGroups(int mirrorGroupNumber) {
		var tileInfos = DataContainer<Root>.Data.currentLevel.tileInfos;
		List<BoardTile> list = new List<BoardTile>();
		for(int i = 0; i < tileInfos.Length; i++) {
			int index = tileInfos[i].index;
			if(tiles[index].mirrorGroupNumber != 0 &&
				tiles[index].mirrorGroupNumber == mirrorGroupNumber) {

				list.Add(tiles[index]);
			}
		}

		return list;
	}

	public void UpdateMysteryZone(BoardTile boardTile) {
		if(boardTile.SumUpNumber > 0) {
			boardTile.SetMysteryZone(DIRECTION.UP, true);
		}

		if(boardTile.SumUpRightNumber > 0) {
			boardTile.SetMysteryZone(DIRECTION.UP_RIGHT, true);
		}

		if(boardTile.SumDownRightNumber > 0) {
			boardTile.SetMysteryZone(DIRECTION.DOWN_RIGHT, true);
		}

		if(boardTile.SumDownNumber > 0) {
			boardTile.SetMysteryZone(DIRECTION.DOWN, true);
		}

		if(boardTile.SumDownLeftNumber > 0) {
			boardTile.SetMysteryZone(DIRECTION.DOWN_LEFT, true);
		}

		if(boardTile.SumUpLeftNumber > 0) {
			boardTile.SetMysteryZone(DIRECTION.UP_LEFT, true);
		}
	}

	/// <summary>
	/// Checks groups 0 up to maxMysteryGroupNumber - 1 in order. It returns the group before the
	/// first uncleared one, or the last group checked. For example, with max 3 and group 2
	/// unfinished it returns 1; if group 0 is unfinished it returns -1; with max 0 it returns 0.
	/// </summary>
	public int ClearedMaxMysteryGroupNumber() {
		int clearedGroupNumber = 0;
		for(int i = 0; i < maxMysteryGroupNumber; i++) {
			if(IsClearMysteryGroup(i)) {
				clearedGroupNumber = i;
			} else {
				clearedGroupNumber = i - 1;
				break;
			}
		}

		return clearedGroupNumber;
	}

	public void OpenMysteryGroup(int groupNumber) {
		for(int i = 0; i < tiles.Count; i++) {
			if(tiles[i].MysteryGroupNumber != groupNumber) {
				continue;
			}

			// The opened flag makes repeat calls do nothing for tiles already opened. Only tiles
			// with a clue direction play the open effect.
			if(tiles[i].isActive && !tiles[i].mysteryOpened) {
				tiles[i].mysteryOpened = true;

				if(tiles[i].Direction != DIRECTION.NONE) {
					tiles[i].OpenMystery();
				}
			}
		}
	}

	/// <summary>
	/// Returns the result of the first tile in level order whose GetHintTile yields a tile for
	/// lastPlaceTile.
	/// </summary>
	private BoardTile GetHintTileInSumList() {
		int tileIndex = 0;
		var tileInfos = DataContainer<Root>.Data.currentLevel.tileInfos;
		BoardTile hintTile = null;
		for(int i = 0; i < tileInfos.Length; i++) {
			tileIndex = tileInfos[i].index;
			hintTile = tiles[tileIndex].GetHintTile(lastPlaceTile);

			if(hintTile != null) {
				break;
			}
		}

		return hintTile;
	}

	public void HideAllTileShadows() {
		for(int i = 0; i < tiles.Count; i++) {
			tiles[i].SetBlockShadow(false, 1);
		}
	}

	/// <summary>
	/// Fades in active tiles 0.08 seconds apart. It then reapplies saved hints, refreshes every
	/// tile's sum state, and waits one frame before the callback.
	/// </summary>
	private IEnumerator CoCreateBoardAnimation(System.Action callback) {
		BMSoundHelper.Play("board_create", false);

		for(int i = 0; i < tiles.Count; i++) {
			if(tiles[i].isActive) {
				tiles[i].gameObject.SetActive(true);
				tiles[i].FadeInTile();
				yield return new WaitForSeconds(0.08f);
			}
		}

		SetHintTile();


		UpdateBoardTile();

		yield return null;

		if(callback != null) {
			callback();
		}
	}

	private void SetHintTile() {
		for(int i = 0; i < tiles.Count; i++) {
			if(tiles[i].isActive && tiles[i].usedHint) {
				tiles[i].SetHint(false);
			}
		}
	}

	private void UpdateBoardTile() {
		for(int i = 0; i < tiles.Count; i++) {
			BoardTile boardTile = tiles[i];
			if(boardTile.isActive) {
				boardTile.OnChangedSumTile(boardTile);
			}
		}
	}

	/// <summary>
	/// Walks the hierarchy depth first with a stack. Only active objects named Board, BoardTile or
	/// BgTile add their renderer bounds, and objects with any other name are skipped together with
	/// all their children.
	/// </summary>
	public Bounds GetBoundsRecursive(GameObject go, bool keepCenter = false) {
		if(!go.activeSelf) {
			Debug.LogError("Can't calculate bounds from deactivated GameObject.");
			return new Bounds();
		}
		bool hasBounds = false;   // flag to indicate a bounds was set
		Bounds boundsResult = new Bounds();

		Bounds bounds = boundsResult;   // holds the bounds to return
		Stack<Transform> stack = new Stack<Transform>();
		stack.Push(go.transform);
		while(stack.Count > 0) {
			Transform curr = stack.Pop();
			if(!curr.gameObject.activeSelf) {
				continue;
			}
			if(curr.gameObject.name != "Board" && 
				curr.gameObject.name != "BoardTile" &&
				curr.gameObject.name != "BgTile") {

				continue;
			}
			Renderer rend = curr.GetComponent<Renderer>();
			if(rend != null) {
				// if we hav not set the bounds yet set them
				if(!hasBounds) {
					// The first renderer found seeds a zero-size box at its centre, and its min
					// and max corners are then added to the box like every later renderer's.
					boundsResult = rend.bounds;
					bounds = new Bounds(boundsResult.center, Vector3.zero);
					hasBounds = true;
				}
				bounds.Encapsulate(rend.bounds.max);
				bounds.Encapsulate(rend.bounds.min);
			}
			for(int i = 0; i < curr.childCount; i++) {
				stack.Push(curr.GetChild(i));
			}
		}

		if(keepCenter) {
			bounds.center = go.transform.position - (bounds.center - go.transform.position);
		}
		return bounds;
	}

	/// <summary>
	/// Fills in the answer on every active tile that has no fixed dice and no used hint, and
	/// returns the last active tile in list order.
	/// </summary>
	public BoardTile SetClearCheat() {
		BoardTile hintTile = null;
		for(int i = 0; i < tiles.Count; i++) {
			if(tiles[i].isActive) {
				if(tiles[i].FixedDiceNumber == 0 && !tiles[i].usedHint) {
					tiles[i].PlaceBlock(tiles[i].answer);
				}

				hintTile = tiles[i];
			}
		}

		return hintTile;
	}

	public void ClearBoardTile() {
		// The creation coroutine is stopped first so it cannot activate or fade tiles after they
		// are reset and pooled.
		if(createBoardCoroutine != null) {
			StopCoroutine(createBoardCoroutine);
			createBoardCoroutine = null;
		}

		if(tiles.Count > 0) {
			for(int i = 0; i < tiles.Count; i++) {
				tiles[i].ResetBoardTile();
				BMPool.Abandon(tiles[i].gameObject);
			}
		}
		tiles.Clear();
	}

	/// <summary>
	/// Only the first flag matched, in the order up, up-right, down-right, down, down-left,
	/// up-left, gets icons. The line list starts with the clue tile, so Count - 1 icons are placed,
	/// each offset from a tile towards the next one in the line. A z of -5 draws them in front.
	/// </summary>
	public void SetPlusGuide() {
		for(int i = 0; i < tiles.Count; i++) {
			if(tiles[i].isActive) {
				if(tiles[i].IsSumArea) {
					if((tiles[i].Direction & DIRECTION.UP) == DIRECTION.UP) {
						for(int j = 0; j < tiles[i].upDirLists.Count - 1; j++) {
							BMRecycler bmRecycler = BMPool.GetItem<BMRecycler>("plus", transform);
							Vector3 plusPosition = tiles[i].upDirLists[j].transform.localPosition;
							plusPosition.y -= 0.72f;
							plusPosition.z -= 5f;
							bmRecycler.transform.localPosition = plusPosition;
							plusIcons.Add(bmRecycler);
						}
					} else if((tiles[i].Direction & DIRECTION.UP_RIGHT) == DIRECTION.UP_RIGHT) {
						for(int j = 0; j < tiles[i].upRightDirLists.Count - 1; j++) {
							BMRecycler bmRecycler = BMPool.GetItem<BMRecycler>("plus", transform);
							Vector3 plusPosition = tiles[i].upRightDirLists[j].transform.localPosition;
							plusPosition.x -= 0.63f;
							plusPosition.y -= 0.36f;
							plusPosition.z -= 5f;
							bmRecycler.transform.localPosition = plusPosition;
							plusIcons.Add(bmRecycler);
						}
					} else if((tiles[i].Direction & DIRECTION.DOWN_RIGHT) == DIRECTION.DOWN_RIGHT) {
						for(int j = 0; j < tiles[i].downRightDirLists.Count - 1; j++) {
							BMRecycler bmRecycler = BMPool.GetItem<BMRecycler>("plus", transform);
							Vector3 plusPosition = tiles[i].downRightDirLists[j].transform.localPosition;
							plusPosition.x -= 0.63f;
							plusPosition.y += 0.36f;
							plusPosition.z -= 5f;
							bmRecycler.transform.localPosition = plusPosition;
							plusIcons.Add(bmRecycler);
						}
					} else if((tiles[i].Direction & DIRECTION.DOWN) == DIRECTION.DOWN) {
						for(int j = 0; j < tiles[i].downDirLists.Count - 1; j++) {
							BMRecycler bmRecycler = BMPool.GetItem<BMRecycler>("plus", transform);
							Vector3 plusPosition = tiles[i].downDirLists[j].transform.localPosition;
							plusPosition.y += 0.72f;
							plusPosition.z -= 5f;
							bmRecycler.transform.localPosition = plusPosition;
							plusIcons.Add(bmRecycler);
						}
					} else if((tiles[i].Direction & DIRECTION.DOWN_LEFT) == DIRECTION.DOWN_LEFT) {
						for(int j = 0; j < tiles[i].downLeftDirLists.Count - 1; j++) {
							BMRecycler bmRecycler = BMPool.GetItem<BMRecycler>("plus", transform);
							Vector3 plusPosition = tiles[i].downLeftDirLists[j].transform.localPosition;
							plusPosition.x += 0.63f;
							plusPosition.y += 0.36f;
							plusPosition.z -= 5f;
							bmRecycler.transform.localPosition = plusPosition;
							plusIcons.Add(bmRecycler);
						}
					} else if((tiles[i].Direction & DIRECTION.UP_LEFT) == DIRECTION.UP_LEFT) {
						for(int j = 0; j < tiles[i].upLeftDirLists.Count - 1; j++) {
							BMRecycler bmRecycler = BMPool.GetItem<BMRecycler>("plus", transform);
							Vector3 plusPosition = tiles[i].upLeftDirLists[j].transform.localPosition;
							plusPosition.x += 0.63f;
							plusPosition.y -= 0.36f;
							plusPosition.z -= 5f;
							bmRecycler.transform.localPosition = plusPosition;
							plusIcons.Add(bmRecycler);
						}
					}
				}

			}
		}
	}

	public void ClearPlusIcons() {
		if(plusIcons.Count > 0) {
			for(int i = 0; i < plusIcons.Count; i++) {
				BMPool.Abandon(plusIcons[i].gameObject);
			}
		}
		plusIcons.Clear();
	}

	/// <summary>
	/// Totals the answers on each incomplete sum line and returns the first line with the lowest
	/// total. It returns null when there are no such lines or when every total is 99 or more.
	/// </summary>
	public List<BoardTile> GetShortestSumList() {
		var tileInfos = DataContainer<Root>.Data.currentLevel.tileInfos;
		List<List<BoardTile>> sumLists = new List<List<BoardTile>>();
		for(int i = 0; i < tileInfos.Length; i++) {
			int index = tileInfos[i].index;
			sumLists.AddRange(tiles[index].GetNonCompleteSumList());
		}

		int shortestAns = 99;
		int shortestIndex = 0;
		for(int i = 0; i < sumLists.Count; i++) {
			int ans = 0;
			for(int j = 0; j < sumLists[i].Count; j++) {
				ans += sumLists[i][j].answer;
			}

			if(ans < shortestAns) {
				shortestAns = ans;
				shortestIndex = i;
			}
		}

		if(shortestAns != 99) {
			return sumLists[shortestIndex];
		}

		return null;
	}

	/// <summary>
	/// Marks scripted tiles as hinted for levels 11, 13, 14 and 17 of the first package. The hint
	/// is shown later by SetHintTile once the board has faded in.
	/// </summary>
	private void SetAssistHint() {
		int packageIndex = DataContainer<Root>.Data.GetPackageIndex(DataContainer<Root>.Data.currentPackage);
		int levelIndex = DataContainer<Root>.Data.currentLevel.index;
		if(packageIndex == 0) {
			BoardTile tile = null;
			if(levelIndex == 11) {
				tile = GetTile(3, 5, 0);
			} else if(levelIndex == 13) {
				tile = GetTile(4, 4, 0);
			} else if(levelIndex == 14) {
				tile = GetTile(2, 3, 0);
			} else if(levelIndex == 17) {
				tile = GetTile(3, 4, 0);
			}

			if(tile != null) {
				if(!tile.usedHint) {
					tile.usedHint = true;
				}
			}
		}
	}
}
