/*
 * Tracks one board cell that can hold a placed block, a hint block or a fixed die, and can also
 * act as a sum tile with a target number in up to six directions. InitBoardTile records the
 * targets as bits in Direction and subscribes the tile to PlaySceneHandler.OnChangedSum. Each time
 * a block changes, every subscribed sum tile whose direction lists contain the changed tile
 * recomputes each direction's SUM_STATUS with CheckSums. It then rebuilds the CurrentDirection
 * bitmask and recolours its sum labels and member tiles, starting a repeating blink for failed
 * directions. ResetBoardTile undoes all of this, and InitBoardTile must follow it before the tile
 * is reused. Hint selection, mystery stickers, fade-ins and highlight tweens read the same
 * direction lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio.Extensions;
using PriveLio.Diagnostics;
using Data;
using System.Linq;
using Holoville.HOTween;

/// <summary>
/// A Tile subclass that is both a playable cell and, when any sum target is set, the owner of up to
/// six sums. Other tiles register it in parentSumTile so they can ask whether one of its sums
/// covering them is complete.
/// </summary>
public class BoardTile : Tile {
	
	/// <summary>
	/// COMPLETE means every tile in the direction has a value and the values add up to the target.
	/// FAIL means either that all tiles are filled and the total differs, or that the partial total
	/// already reaches the target while a tile is still empty. EMPTY covers every other case.
	/// </summary>
	public enum SUM_STATUS {
		COMPLETE,
		FAIL,
		EMPTY,
	}
	// List에는 SumArea에 포함된 개수만큼 BoardTile 추가 
	public List<BoardTile> upDirLists = new List<BoardTile>();
	/// <summary>
	/// Each list holds the tiles counted by this tile's sum in that direction. An empty list means
	/// no sum in that direction, and most methods below skip such directions by checking Count
	/// first.
	/// </summary>
	public List<BoardTile> upRightDirLists = new List<BoardTile>();
	public List<BoardTile> downRightDirLists = new List<BoardTile>();
	public List<BoardTile> downDirLists = new List<BoardTile>();
	public List<BoardTile> downLeftDirLists = new List<BoardTile>();
	public List<BoardTile> upLeftDirLists = new List<BoardTile>();

	// 부모 sum을찾기
	public List<BoardTile> parentSumTile = new List<BoardTile>();

	// 방향 A가 완료되었으면 DIRECTION.A로 등록
	public Data.DIRECTION Direction { get; set; }
	/// <summary>
	/// Bitmask of directions whose status is currently COMPLETE, rebuilt by SetCurrentDirection.
	/// Direction holds the bits of directions that have a target, so the two are equal exactly when
	/// every target is met.
	/// </summary>
	public Data.DIRECTION CurrentDirection { get; set; }
	private List<BoardTile> sumTileAniList = new List<BoardTile>();

	#region Sum 체크 Status 관련

	/// <summary>
	/// One status per direction. Each starts as EMPTY, is overwritten in OnChangedSumTile and is
	/// set back to EMPTY by ClearSumList.
	/// </summary>
	private SUM_STATUS upStatus = SUM_STATUS.EMPTY;
	private SUM_STATUS upRightStatus = SUM_STATUS.EMPTY;
	private SUM_STATUS downRightStatus = SUM_STATUS.EMPTY;
	private SUM_STATUS downStatus = SUM_STATUS.EMPTY;
	private SUM_STATUS downLeftStatus = SUM_STATUS.EMPTY;
	private SUM_STATUS upLeftStatus = SUM_STATUS.EMPTY;

	/// <summary>
	/// Handles of the running CoFailSum loops, one per direction. They are kept so
	/// StopFailCoroutine can end the endless blink before a new status is shown, on reset and on
	/// disable.
	/// </summary>
	private IEnumerator upfailCoroutine;
	private IEnumerator upRightfailCoroutine;
	private IEnumerator downRightfailCoroutine;
	private IEnumerator downfailCoroutine;
	private IEnumerator downLeftfailCoroutine;
	private IEnumerator upLeftfailCoroutine;

	#endregion

	#region 기타 변수

	public bool usedHint = false;
	public bool mysteryOpened = false;

	public GameObject hintDice;
	public GameObject blockFg;
	public GameObject blockDropEffect;
	public GameObject clearEffect;
	public GameObject blockShadow;

	/// <summary>
	/// Handle of the current CoShowSumList run, kept so StopAnimationSumList can stop it.
	/// </summary>
	public IEnumerator sumAniCoroutine = null;
	
	/// <summary>
	/// This getter writes CurrentDirection as well as reading it, and applies the same rule as
	/// SetCurrentDirection. For example, with only upStatus COMPLETE it leaves CurrentDirection at
	/// A and returns A.
	/// </summary>
	public DIRECTION IsSumComplete {
		get {
			if (upStatus == SUM_STATUS.COMPLETE) {
				CurrentDirection |= DIRECTION.A;
			} else {
				CurrentDirection &= ~DIRECTION.A;
			}
			if(upRightStatus == SUM_STATUS.COMPLETE) {
				CurrentDirection |= DIRECTION.B;
			} else {
				CurrentDirection &= ~DIRECTION.B;
			}
			if(downRightStatus == SUM_STATUS.COMPLETE) {
				CurrentDirection |= DIRECTION.C;
			} else {
				CurrentDirection &= ~DIRECTION.C;
			}
			if(downStatus == SUM_STATUS.COMPLETE) {
				CurrentDirection |= DIRECTION.D;
			} else {
				CurrentDirection &= ~DIRECTION.D;
			}
			if(downLeftStatus == SUM_STATUS.COMPLETE) {
				CurrentDirection |= DIRECTION.E;
			} else {
				CurrentDirection &= ~DIRECTION.E;
			}
			if(upLeftStatus == SUM_STATUS.COMPLETE) {
				CurrentDirection |= DIRECTION.F;
			} else {
				CurrentDirection &= ~DIRECTION.F;
			}
			return CurrentDirection;
		}
	}

	/// <summary>
	/// Compares the completed bits with the target bits. A tile with no targets has both at NONE,
	/// so it also reports true.
	/// </summary>
	public bool IsSumAllComplete {
		get {
			if( Direction == CurrentDirection) {
				return true;
			} 
			return false;
		}
	}

	/// <summary>
	/// A tile counts as a sum tile as soon as InitSumArea has set any target bit.
	/// </summary>
	public bool IsSumArea {
		get {
			if(Direction == DIRECTION.NONE) {
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Blocks placement on cells showing a hint or fixed die, and on cells in a mystery group that
	/// has not been opened. Group 0 means no mystery. An already placed block does not block a new
	/// placement here.
	/// </summary>
	public bool CanPlaceBlock {
		get {
			bool noPresetDice = !hintDice.activeSelf && !fixedDice.activeSelf;
			bool isMysteryOpen = MysteryGroupNumber == 0 || mysteryOpened;
			return noPresetDice && isMysteryOpen;
		}
	}

	/// <summary>
	/// Stricter than CanPlaceBlock: a hint may also not go on a cell that already shows a placed
	/// block or a mirror.
	/// </summary>
	public bool CanUseHint {
		get {
			return !dice.activeSelf && !hintDice.activeSelf && !fixedDice.activeSelf && (MysteryGroupNumber == 0 || mysteryOpened) && !mirror.activeSelf;
		}
	}

	#endregion


	#region BoardTile 기본 설정

	/// <summary>
	/// 타일 초기 세팅. 주사위 꺼주고, 거울도 꺼주고 sum 영역을 세팅하는 작업. 
	/// </summary>
	public void InitBoardTile(SumArea sumArea) {
		// Hides the block and mirror before the sum targets are read, so a reused tile starts with
		// no visible content.
		dice.SetActive(false);
		mirror.SetActive(false);

		InitSumArea(sumArea);

		// Each call adds one more handler, and only ResetBoardTile removes it. Calling this twice
		// without a reset would run OnChangedSumTile twice for every change.
		PlaySceneHandler.OnChangedSum += OnChangedSumTile;
	}

	/// <summary>
	/// Only ORs bits into Direction and never clears them, so it relies on ResetBoardTile having
	/// set Direction to NONE first. A value of zero or below means no target and stores 0. For
	/// example, up = 7 and down = 0 give SumUpNumber 7, SumDownNumber 0 and Direction A.
	/// </summary>
	public void InitSumArea(SumArea sumArea) {
		//SumArea 초기 세팅
		if(sumArea.up > 0) {
			SumUpNumber = sumArea.up;
			Direction |= DIRECTION.A;
		}  else {
			SumUpNumber = 0;
		}

		if(sumArea.upRight > 0) {
			SumUpRightNumber = sumArea.upRight;
			Direction |= DIRECTION.B;
		} else {
			SumUpRightNumber = 0;
		}

		if(sumArea.downRight > 0) {
			SumDownRightNumber = sumArea.downRight; 
			Direction |= DIRECTION.C;
		} else {
			SumDownRightNumber = 0;
		}

		if(sumArea.down > 0) {
			SumDownNumber = sumArea.down;
			Direction |= DIRECTION.D;
		} else {
			SumDownNumber = 0;
		}

		if(sumArea.downLeft > 0) {
			SumDownLeftNumber = sumArea.downLeft;
			Direction |= DIRECTION.E;
		} else {
			SumDownLeftNumber = 0;
		}

		if(sumArea.upLeft > 0) {
			SumUpLeftNumber = sumArea.upLeft;
			Direction |= DIRECTION.F;
		} else {
			SumUpLeftNumber = 0;
		}
	}

	/// <summary>
	/// Recolours a sum label through its "Bg" and "Number" children and sets its local z. SUCCESS
	/// and FAIL both use -0.15, while DEFAULT and any other type use -0.2.
	/// </summary>
	private void SetSumColor(GameObject go, Color bgCol, Color textCol, SUM_BG_TYPE type) {
		tk2dSprite bgSprite = go.transform.Find("Bg").gameObject.GetComponent<tk2dSprite>();
		bgSprite.color = bgCol;
		TextMesh txtNumber = go.transform.Find("Number").gameObject.GetComponent<TextMesh>();
		txtNumber.color = textCol;
		Vector3 v = go.transform.localPosition;
		if(type == SUM_BG_TYPE.SUCCESS ) {
			v.z = -0.15f;
		} else if(type == SUM_BG_TYPE.FAIL) {
			v.z = -0.15f;
		} else {
			v.z = -0.2f;
		}
		go.transform.localPosition = v;
	}

	/// <summary>
	/// Marks member tiles as cleared (block_clear, z -0.1) when the sum is complete. Otherwise it
	/// turns them back to block_off at z 0.
	/// </summary>
	private void SetTileBG(List<BoardTile> list, bool isComplete, DIRECTION dir) {
		for (int i = 0; i < list.Count; i++) {
			Vector3 v = list [i].bgTile.transform.localPosition;
			if (isComplete) {
				list [i].bgTile.gameObject.GetComponent<tk2dSprite>().spriteName = "block_clear";
				v.z = -0.1f;
			} else {
				// A tile shared with another sum stays cleared while any of its parent sums is
				// complete in the directions that include it, so one failing sum cannot undo
				// another sum's cleared look.
				if(!list[i].IsTileComplete(dir)) {
					list [i].bgTile.gameObject.GetComponent<tk2dSprite>().spriteName = "block_off";
					v.z = 0f;
				}
			}
			list[i].bgTile.transform.localPosition = v;
		}
	}

	#endregion

	#region  Sum 관련 

	/// <summary>
	/// Builds the sprite name by appending the number to "block_0", which assumes a one-digit
	/// number. Storing number is what CheckSums later reads; this method does not raise the change
	/// event itself.
	/// </summary>
	public void PlaceBlock(int num) {
		string spriteName = "block_0" + num.ToString();
		dice.GetComponent<tk2dSprite>().spriteName = spriteName;
		dice.SetActive(true);
		this.number = num;
		this.blockDropEffect.SetActive(true);

		SetBlockShadow(false, num);
	}
	
	/// <summary>
	/// Handles the changed sum tile event. 해당 sumtile가 있을 때만 call 한다.
	/// </summary>
	public void OnChangedSumTile(BoardTile bt) {
		// Runs for every subscribed tile on every change, so the two early returns below keep
		// non-sum tiles and unrelated sums from doing any work.
		Debugger.Assert(bt != null, "BoardTile.OnChangedSumTile bt == null");

		if (!IsSumArea) {
			return;
		}

		if (!IsContainsList(bt)) {
			return;
		}

		// Every direction with a list is rechecked, not only the list that holds bt, because one
		// tile may sit in several of this tile's lists.
		if (upDirLists.Count > 0) {
			upStatus = CheckSums (upDirLists, SumUpNumber, sumUp, bt);
		}
		
		if (upRightDirLists.Count > 0) {
			upRightStatus = CheckSums(upRightDirLists, SumUpRightNumber, sumUpRight, bt);
		}
		
		if( downRightDirLists.Count > 0) {
			downRightStatus = CheckSums(downRightDirLists, SumDownRightNumber, sumDownRight, bt);
		}
		
		if(downDirLists.Count > 0) {
			downStatus = CheckSums(downDirLists, SumDownNumber, sumDown, bt);
		}
		
		if(downLeftDirLists.Count > 0) {
			downLeftStatus = CheckSums(downLeftDirLists, SumDownLeftNumber, sumDownLeft, bt);
		}
		
		if(upLeftDirLists.Count > 0) {
			upLeftStatus = CheckSums(upLeftDirLists, SumUpLeftNumber, sumUpLeft, bt);
		}

		// sum 완료 여부 체크 
		SetCurrentDirection();

		// sum가 실패/완료되었을때 처리 
		if (upDirLists.Count > 0) {
			// SetCurrentDirection must run before this point, because SetTileBG asks
			// IsTileComplete, which reads CurrentDirection on every parent sum, including this
			// tile.
			SetTileFailAndComplete(DIRECTION.A, upStatus, upDirLists, SumUpNumber, bt);
		}
		if (upRightDirLists.Count > 0) {
			SetTileFailAndComplete(DIRECTION.B, upRightStatus, upRightDirLists, SumUpRightNumber, bt);
		}
		if(downRightDirLists.Count > 0) {
			SetTileFailAndComplete(DIRECTION.C, downRightStatus, downRightDirLists, SumDownRightNumber, bt);
		}
		if (downDirLists.Count > 0) {
			SetTileFailAndComplete(DIRECTION.D, downStatus, downDirLists, SumDownNumber, bt);
		}
		if(downLeftDirLists.Count > 0) {
			SetTileFailAndComplete(DIRECTION.E, downLeftStatus, downLeftDirLists, SumDownLeftNumber, bt);
		}
		if (upLeftDirLists.Count > 0) {
			SetTileFailAndComplete(DIRECTION.F, upLeftStatus, upLeftDirLists, SumUpLeftNumber, bt);
		}

		// In this tutorial step, reaching all targets on this tile counts as the player's click on
		// the target.
		if (TutorialOverlayHandler.IsActive() && TutorialOverlayHandler.GetActiveTutorialId() == "CoPlayTutorial_8") {
			if (Direction == CurrentDirection) {
				Scene.SendMessage<TutorialOverlayHandler>("OnClickTarget");
			}
		}
	}

	/// <summary>
	/// Applies the visual result of one direction's status. It always stops that direction's blink
	/// first, so a direction never has two CoFailSum loops running. sumObj is null only for a dir
	/// that is not exactly one of A to F, and then nothing is drawn.
	/// </summary>
	private void SetTileFailAndComplete(DIRECTION dir, SUM_STATUS sumStatus, List<BoardTile> list, int sumNumber, BoardTile bt) {
		GameObject sumObj = GetSumDirObject(dir);
		StopFailCoroutine (dir);

		if (sumStatus == SUM_STATUS.COMPLETE) {
			if (sumObj != null) {
				// The background change is deferred by one frame. This makes it land after every
				// other handler of the same change has run, so a later block_off reset from
				// another sum in the same frame cannot overwrite the cleared look.
				StartCoroutine (CoCompleteSetTileBg(list, dir));
				SetSumColor (sumObj, GetSumBgColor (SUM_BG_TYPE.SUCCESS), GetSumTextColor (SUM_BG_TYPE.SUCCESS), SUM_BG_TYPE.SUCCESS);
			}
		} else if (sumStatus == SUM_STATUS.FAIL) {
			if (sumObj != null) {
				SetSumColor (sumObj, GetSumBgColor (SUM_BG_TYPE.FAIL), GetSumTextColor (SUM_BG_TYPE.FAIL), SUM_BG_TYPE.FAIL);
				SetTileBG (list, false, dir);
				SetFailCoroutine (dir, list, sumObj);

				// The "FirstWrong" key makes the tutorial lookup happen on the first failure only.
				// The key is written even when no tutorial is found.
				if (!PlayerPrefs.HasKey("FirstWrong") && !TutorialOverlayHandler.IsActive()) {
					string nextTutorialId = TutorialOverlayHandler.GetAvailable(99999999);
					if (nextTutorialId != null) {
						TutorialOverlayHandler.Activate(nextTutorialId);
					}
					PlayerPrefs.SetInt("FirstWrong", 1);
					PlayerPrefs.Save();
				}
			}
		} else {
			if (sumObj != null) {
				SetSumColor (sumObj, GetSumBgColor (SUM_BG_TYPE.DEFAULT), GetSumTextColor (SUM_BG_TYPE.DEFAULT), SUM_BG_TYPE.DEFAULT);
				SetTileBG (list, false, dir);
			} 
		}
	}
	
	/// <summary>
	/// Creates and stores a new CoFailSum for exactly one direction. A combined or NONE value
	/// starts nothing.
	/// </summary>
	private void SetFailCoroutine(DIRECTION dir, List<BoardTile> list, GameObject sumObj) {
		if (dir == DIRECTION.A) {
			upfailCoroutine = CoFailSum (list, sumObj);
			StartCoroutine (upfailCoroutine);
		} else if (dir == DIRECTION.B) {
			upRightfailCoroutine = CoFailSum (list, sumObj);
			StartCoroutine (upRightfailCoroutine);
		} else if (dir == DIRECTION.C) {
			downRightfailCoroutine = CoFailSum (list, sumObj);
			StartCoroutine (downRightfailCoroutine);
		} else if (dir == DIRECTION.D) {
			downfailCoroutine = CoFailSum (list, sumObj);
			StartCoroutine (downfailCoroutine);
		} else if (dir == DIRECTION.E) {
			downLeftfailCoroutine = CoFailSum (list, sumObj);
			StartCoroutine (downLeftfailCoroutine);
		} else if (dir == DIRECTION.F) {
			upLeftfailCoroutine = CoFailSum (list, sumObj);
			StartCoroutine (upLeftfailCoroutine);
		}
	}
	
	private IEnumerator CoCompleteSetTileBg(List<BoardTile> list, DIRECTION dir) {
		// 한 frame 이 지난 후 completer 리스트 체크 
		yield return null;
		
		SetTileBG (list, true, dir);
	}
	
	/// <summary>
	/// Waits one frame, then repeats forever: blink each member tile's foreground, wait 1 s, hide
	/// it and wait 7 s, so one cycle lasts 8 s. Only StopCoroutine through the stored handle ends
	/// it.
	/// </summary>
	private IEnumerator CoFailSum(List<BoardTile> list, GameObject sumDir) {
		yield return null;
		
		while (true) {
			for (int i = 0; i < list.Count; i++) {
				list [i].blockFg.Blink2 (1, 1f, 0.3f);
			}
			yield return new WaitForSeconds (1f);
			for (int i = 0; i < list.Count; i++) {
				list [i].blockFg.SetActive(false);
			}
			yield return new WaitForSeconds (7f);
		}
	}
	
	/// <summary>
	/// A fixed die value takes precedence over a placed number, and a tile with both at 0 counts as
	/// empty. For example, with target 10 and tiles {fixed 3, placed 4, empty}, the total is 7 and
	/// not filled, so the result is EMPTY. Filling the last tile with 3 gives 10, which is
	/// COMPLETE, and 2 gives 9, which is FAIL. With an empty tile left and the total already at 10,
	/// the result is FAIL.
	/// </summary>
	private SUM_STATUS CheckSums(List<BoardTile> list, int sumNumber, GameObject sumDir, BoardTile bt) {
		// True only when no tile in the list has both FixedDiceNumber and number at 0.
		bool isFilled = true;
		int sum = 0;
		
		for(int i =0; i < list.Count; i++) {
			if(list[i].FixedDiceNumber == 0 && list[i].number == 0) {
				isFilled = false;
			} else if(list[i].FixedDiceNumber != 0){
				sum += list[i].FixedDiceNumber;
			} else {
				sum += list[i].number;
			}
		}
		
		//각 방향에 주사위가 모두 놓여 있을 때만 완료/실패 판단. 
		if (isFilled) {
			if (sum == sumNumber) {
				return SUM_STATUS.COMPLETE;
			} else {
				return SUM_STATUS.FAIL;
			}
			
		}
		//블록이하나라도 비어 있을 때 현재 놓여진 합이 sum 보다 크거나 같으면 fail. 
		else {
			//number의 합이 sumNumber 보다 크거나 같을 때
			if(sum >= sumNumber) {
				return SUM_STATUS.FAIL;
				//number의 합이 작으면 empty 
			} else {
				return SUM_STATUS.EMPTY;
			}
		}
	}
	
	/// <summary>
	/// Clicking the block removes it, using the same path as UndoDice.
	/// </summary>
	private void OnClickDice() {
		UndoDice();
	}

	/// <summary>
	/// Does nothing when no block is shown. Setting number to 0 makes CheckSums treat the cell as
	/// empty again.
	/// </summary>
	public void UndoDice() {
		if (dice.activeSelf) {
			BMSoundHelper.Play("block_out");
			dice.SetActive (false);
			number = 0;
			blockDropEffect.SetActive (false);
		}
	}

	/// <summary>
	/// Returns the tile to an unused state in the order that InitBoardTile expects. The handler is
	/// removed first so no sum check runs mid-reset, and Direction is cleared because InitSumArea
	/// only adds bits.
	/// </summary>
	public override void ResetBoardTile() {
		base.ResetBoardTile();

		PlaySceneHandler.OnChangedSum -= OnChangedSumTile;

		Direction = DIRECTION.NONE;
		CurrentDirection = DIRECTION.NONE;

		usedHint = false;
		mysteryOpened = false;
		
		// Puts the hint animator back in its "idle" state before hiding the hint, so the next
		// SetHint starts from idle.
		if (hintDice.activeSelf) {
			hintDice.GetComponent<Animator>().Play("idle");
			hintDice.SetActive (false);
		}

		this.bgTile.gameObject.GetComponent<tk2dSprite>().spriteName = "block_off"; 
		Vector3 v = this.bgTile.transform.localPosition;
		v.z = 0f;
		this.bgTile.transform.localPosition = v;
		this.blockFg.SetActive (false);
		//등장 이펙트
		this.blockDropEffect.SetActive (false);
		//클리어 이펙트
		this.clearEffect.SetActive (false);
		//이전 sumArea 색깔 변경 초기화  
		ClearSumList (); 
		// Clears the mystery group and hides all six mystery stickers without animation.
		ResetMystery();
		
		//코루틴 종료 
		StopFailCoroutine (DIRECTION.A);
		// Each direction is stopped separately, because StopFailCoroutine matches a single
		// direction per call.
		StopFailCoroutine (DIRECTION.B);
		StopFailCoroutine (DIRECTION.C);
		StopFailCoroutine (DIRECTION.D);
		StopFailCoroutine (DIRECTION.E);
		StopFailCoroutine (DIRECTION.F);
	}

	/// <summary>
	/// Removes one confirmed bit per call and recurses until no bits are left. It returns true only
	/// if every bit set in dir has status COMPLETE, and NONE returns false. For example, dir = A|C
	/// with up and downRight both COMPLETE goes A|C, then C, then 0, which returns true; if
	/// downRight is FAIL, the second call returns false.
	/// </summary>
	private bool CheckAllSumComplete(DIRECTION dir) {
		
		if ((dir & DIRECTION.A) == DIRECTION.A) {
			if (upStatus == SUM_STATUS.COMPLETE) {
				dir ^= DIRECTION.A;
				if ((int)dir > 0) {
					return CheckAllSumComplete (dir);
				} else {
					return true;
				}
			} else {
				return false;
			}
		}
		
		if ((dir & DIRECTION.B) == DIRECTION.B) {
			if (upRightStatus == SUM_STATUS.COMPLETE) {
				dir ^= DIRECTION.B;
				if ((int)dir > 0) {
					return CheckAllSumComplete (dir);
				} else {
					return true;
				}
			} else {
				return false;
			}
		}
		
		if ((dir & DIRECTION.C) == DIRECTION.C) {
			if (downRightStatus == SUM_STATUS.COMPLETE) {
				dir ^= DIRECTION.C;
				if ((int)dir > 0) {
					return CheckAllSumComplete (dir);
				} else {
					return true;
				}
			} else {
				return false;
			}
		}
		
		if ((dir & DIRECTION.D) == DIRECTION.D) {
			if (downStatus == SUM_STATUS.COMPLETE) {
				dir ^= DIRECTION.D;
				if ((int)dir > 0) {
					return CheckAllSumComplete (dir);
				} else {
					return true;
				}
			} else {
				return false;
			}
		}
		
		if ((dir & DIRECTION.E) == DIRECTION.E) {
			if (downLeftStatus == SUM_STATUS.COMPLETE) {
				dir ^= DIRECTION.E;
				if ((int)dir > 0) {
					return CheckAllSumComplete (dir);
				} else {
					return true;
				}
			} else {
				return false;
			}
		}
		
		if ((dir & DIRECTION.F) == DIRECTION.F) {
			if (upLeftStatus == SUM_STATUS.COMPLETE) {
				dir ^= DIRECTION.F;
				if ((int)dir > 0) {
					return CheckAllSumComplete (dir);
				} else {
					return true;
				}
			} else {
				return false;
			}
		}
		return false;
	}

	#endregion

	#region Hint

	/// <summary>
	/// 힌트 타일 깔기. 
	/// </summary>
	public void SetHint(bool isAnimation = true) {
		// Setting number to the answer makes the hint count in CheckSums just like a placed block.
		// The sprite name appends the answer to "block_hint0".
		usedHint = true;
		hintDice.SetActive(true);
		hintDice.transform.Find("HintDice").gameObject.GetComponent<tk2dSprite>().spriteName = "block_hint0" + answer.ToString();

		var animator = hintDice.GetComponent<Animator>();
		// Passing false plays "already" instead of "play", which shows the hint without the
		// placing animation.
		if (isAnimation) {
			animator.Play ("play");
		} else {
			animator.Play ("already");
		}
		number = answer;

		// 실제 tileInfo안에 hint를 사용했다는 데이터 넣음 
		int infoIndex = GetTileInfoIndex(this.Index);
		// The saved record is written only when the flag is not already set, so repeated hints on
		// the same tile do not save again.
		if (!DataContainer<Root>.Data.currentLevel.tileInfos[infoIndex].record.UsedHint) {
			DataContainer<Root>.Data.currentLevel.tileInfos[infoIndex].record.UsedHint = true;
			DataContainer<Root>.Data.currentLevel.tileInfos[infoIndex].SaveContext();
		}
	}

	/// <summary>
	/// True as soon as any tile in the list has had a hint; false for an empty list.
	/// </summary>
	public bool HasHintList(List<BoardTile> list) {
		bool isHint = false;
		for (int i = 0; i < list.Count; i++) {
			if (list [i].usedHint) {
				isHint = true;
				break;
			}
		}
		return isHint;
	}

	/// <summary>
	/// 타일 번호를 사용해 info.json에 있는 블록 데이터 index 값을 가지고 옴 
	/// </summary>
	public int GetTileInfoIndex(int tileIndex) {
		TileInfo[] tileInfos = DataContainer<Root>.Data.currentLevel.tileInfos;
		int tileInfoIdx = 0;
		for (int i = 0; i < tileInfos.Length; i++) {
			if (tileInfos[i].index == this.Index) {
				tileInfoIdx = i;
				break;
			}
		}
		return tileInfoIdx;
	}

	#endregion

	#region Mystery 

	/// <summary>
	/// Any value other than A to E, including NONE, selects the up-left label.
	/// </summary>
	public void SetMysteryZone(DIRECTION dir, bool isActive, bool isAnimation = false) {
		GameObject go = null;
		if (dir == DIRECTION.A) {
			go = sumUp;
		} else if (dir == DIRECTION.B) {
			go = sumUpRight;
		} else if (dir == DIRECTION.C) {
			go = sumDownRight;
		} else  if (dir == DIRECTION.D) {
			go = sumDown;
		} else if (dir == DIRECTION.E) {
			go = sumDownLeft;
		} else  {
			go = sumUpLeft;
		}
	
		SetActiveMystery(go, isActive, isAnimation);
	}

	/// <summary>
	/// Showing a sticker picks its sprite and text colour from MysteryGroupNumber and plays "idle".
	/// Hiding with animation plays "play" and leaves the object active, while hiding without
	/// animation deactivates it at once.
	/// </summary>
	public void SetActiveMystery(GameObject mystery, bool isActive, bool isAnimation) {
		if (isActive) {
			mystery.transform.Find("Mystery").gameObject.SetActive(true);
			mystery.transform.Find("Mystery/Sticker").GetComponent<tk2dSprite>().spriteName = GetMysteryName(MysteryGroupNumber); 
			mystery.transform.Find("Mystery/Sticker/QuestionMark").GetComponent<TextMesh>().color = GetMysteryTextColor(MysteryGroupNumber);
			mystery.transform.Find("Mystery").gameObject.GetComponent<Animator>().Play("idle");
		} else {
			if (isAnimation) {
				mystery.transform.Find("Mystery").gameObject.GetComponent<Animator>().Play("play");
			} else {
				mystery.transform.Find("Mystery").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Groups 1, 2 and 3 each get their own text colour, and every other number, including 0, gets
	/// the last one.
	/// </summary>
	private Color GetMysteryTextColor(int number) {
		Color color = Color.white;
		if (number == 1) {
			color = new Color(195f / 255f, 34f / 255f, 34f / 255f, 255f / 255f);
		} else if (number == 2) {
			color = new Color(128f / 255f, 34f / 255f, 195f / 255f, 255f / 255f);
		} else if (number == 3) {
			color = new Color(15f / 255f, 135f / 255f, 226f / 255f, 255f / 255f);
		} else {
			color = new Color(226f / 255f, 72f / 255f, 13f / 255f, 255f / 255f);
		}
		
		return color;
	}

	/// <summary>
	/// Group 1 gives "Mystery_red", 2 gives "Mystery_violet" and 3 gives "Mystery_sky". Any other
	/// number gives "Mystery_orange".
	/// </summary>
	private string GetMysteryName(int number) {
		string str = "Mystery_";
		if (number == 1) {
			str += "red";
		} else if (number == 2) {
			str += "violet";
		} else if (number == 3) {
			str += "sky";
		} else {
			str += "orange";
		}

		return str;
	}
	
	#endregion

	/// <summary>
	/// Sum list 비워주기 및 색깔 초기화.
	/// </summary>
	private void ClearSumList() {
		// Emptying the lists makes IsSumArea-dependent work such as OnChangedSumTile, OpenMystery
		// and the hint lookups skip this tile until the lists are filled again.
		upDirLists.Clear ();
		upRightDirLists.Clear ();
		downRightDirLists.Clear ();
		downDirLists.Clear ();
		downLeftDirLists.Clear ();
		upLeftDirLists.Clear ();
		
		parentSumTile.Clear ();
		
		SetSumColor(sumUp, GetSumBgColor(SUM_BG_TYPE.DEFAULT), GetSumTextColor(SUM_BG_TYPE.DEFAULT), SUM_BG_TYPE.DEFAULT);
		SetSumColor (sumUpRight, GetSumBgColor(SUM_BG_TYPE.DEFAULT), GetSumTextColor(SUM_BG_TYPE.DEFAULT), SUM_BG_TYPE.DEFAULT);
		SetSumColor (sumDownRight, GetSumBgColor(SUM_BG_TYPE.DEFAULT), GetSumTextColor(SUM_BG_TYPE.DEFAULT), SUM_BG_TYPE.DEFAULT);
		SetSumColor (sumDown, GetSumBgColor(SUM_BG_TYPE.DEFAULT), GetSumTextColor(SUM_BG_TYPE.DEFAULT), SUM_BG_TYPE.DEFAULT);
		SetSumColor (sumDownLeft, GetSumBgColor(SUM_BG_TYPE.DEFAULT), GetSumTextColor(SUM_BG_TYPE.DEFAULT), SUM_BG_TYPE.DEFAULT);
		SetSumColor (sumUpLeft, GetSumBgColor(SUM_BG_TYPE.DEFAULT), GetSumTextColor(SUM_BG_TYPE.DEFAULT), SUM_BG_TYPE.DEFAULT);
		
		// Statuses go back to EMPTY here, while ResetBoardTile clears CurrentDirection, so the two
		// stay consistent after a reset.
		upStatus = SUM_STATUS.EMPTY;
		
		upRightStatus = SUM_STATUS.EMPTY;
		
		downRightStatus = SUM_STATUS.EMPTY;
		
		downStatus = SUM_STATUS.EMPTY;
		
		downLeftStatus = SUM_STATUS.EMPTY;
		
		upLeftStatus = SUM_STATUS.EMPTY;
	}

	/// <summary>
	/// Mystery를 리셋한다.
	/// </summary>
	private void ResetMystery() {
		// The group is cleared first, so CanPlaceBlock and CanUseHint treat the cell as having no
		// mystery.
		MysteryGroupNumber = 0;
		SetMysteryZone(DIRECTION.A, false, false);
		SetMysteryZone(DIRECTION.B, false, false);
		SetMysteryZone(DIRECTION.C, false, false);
		SetMysteryZone(DIRECTION.D, false, false);
		SetMysteryZone(DIRECTION.E, false, false);
		SetMysteryZone(DIRECTION.F, false, false);

	}

	/// <summary>
	/// Opens the mystery.
	/// </summary>
	public void OpenMystery() {
		// Plays the opening animation only on directions that have a sum. It does not set
		// mysteryOpened, which the placement checks read.
		if (upDirLists.Count > 0) {
			SetMysteryZone (DIRECTION.A, false, true);
		}
		
		if (upRightDirLists.Count > 0) {
			SetMysteryZone (DIRECTION.B, false, true);
		}
		
		if (downRightDirLists.Count > 0) {
			SetMysteryZone (DIRECTION.C, false, true);
		}
		
		if (downDirLists.Count > 0) {
			SetMysteryZone (DIRECTION.D, false, true);
		}
		
		if (downLeftDirLists.Count > 0) {
			SetMysteryZone (DIRECTION.E, false, true);
		}
		
		if (upLeftDirLists.Count > 0) {
			SetMysteryZone (DIRECTION.F, false, true); 
		}
	}

	#region BGColor

	/// <summary>
	/// sum 텍스트 색을 가지고 온다. 
	/// </summary>
	public Color GetSumTextColor(SUM_BG_TYPE type) {
		// Only SUCCESS gets a coloured text; FAIL, DEFAULT and any other value use white.
		Color color = Color.white;
		switch (type) {
		case SUM_BG_TYPE.SUCCESS:
			color = new Color( 61f / 255f, 107f / 255f, 12f / 255f, 255f/255f );
			break;
		case SUM_BG_TYPE.FAIL:
			color = Color.white;
			break;
		case SUM_BG_TYPE.DEFAULT:
			color = Color.white;
			break;
		default:
			color = Color.white;
			break;
		}
		
		return color;
	}

	#endregion

	/// <summary>
	/// ClearEffect 이펙트를 키준다.
	/// </summary>
	public void TurnOnClearEffect() {
		this.clearEffect.SetActive (true);
	}

	#region Hint에 필요한 작업 
	/// <summary>
	/// sumArea 순으로 가져옴 
	/// </summary>
	public BoardTile GetUseableHintTile(List<BoardTile> list, BoardTile targetTile) {
		// Returns the first tile in list order that can take a hint, but only when the list
		// includes targetTile. It returns null for an empty list, a list without the target, or a
		// list with no usable tile.
		if (list.Count > 0) {
			// 현재 타일이 타일에 포함되어 있을 때만 사용한다 
			if(list.Contains(targetTile)) {
				for (int j = 0; j < list.Count; j++) {
					if (list[j].CanUseHint) {
						return list[j];
					}
				}
			}
		} 
		return null;
	}

	public BoardTile GetHintTile(BoardTile targetTile) {
		// Tries this tile's sum lists from shortest to longest and returns the first usable tile
		// found, or null. For example, if the target is in a 4-tile up list and a 2-tile down
		// list, the down list is searched first.
		List<List<BoardTile>> sortList = GetSortedSumList();
		BoardTile bt = null;
		for (int i = 0; i < sortList.Count; i++) {
			bt = GetUseableHintTile(sortList[i], targetTile);
			if (bt != null) {
				break;
			}
		}
		return bt;
	}

	private List<List<BoardTile>> GetSortedSumList() {
		List<List<BoardTile>> list = new List<List<BoardTile>> ();
		if (upDirLists.Count > 0) {
			list.Add(upDirLists);
		}
		
		if (upRightDirLists.Count > 0) {
			list.Add(upRightDirLists);
		}
		
		if (downRightDirLists.Count > 0) {
			list.Add(downRightDirLists);
		}
		
		if (downDirLists.Count > 0) {
			list.Add(downDirLists);
		}
		
		if (downLeftDirLists.Count > 0) {
			list.Add(downLeftDirLists);
		}
		
		if (upLeftDirLists.Count > 0) {
			list.Add(upLeftDirLists);
		}
		
		// OrderBy is a stable sort, so lists of equal length keep the A to F order in which they
		// were added.
		return list.OrderBy(x => x.Count).ToList();
	}
	
	/// <summary>
	/// Returns this tile's own list objects, not copies, so a caller that modifies them changes
	/// this tile's sums.
	/// </summary>
	public List<List<BoardTile>> GetSumList() {
		List<List<BoardTile>> list = new List<List<BoardTile>> ();
		if (upDirLists.Count > 0) {
			list.Add(upDirLists);
		}
		
		if (upRightDirLists.Count > 0) {
			list.Add(upRightDirLists);
		}
		
		if (downRightDirLists.Count > 0) {
			list.Add(downRightDirLists);
		}
		
		if (downDirLists.Count > 0) {
			list.Add(downDirLists);
		}
		
		if (downLeftDirLists.Count > 0) {
			list.Add(downLeftDirLists);
		}
		
		if (upLeftDirLists.Count > 0) {
			list.Add(upLeftDirLists);
		}
		
		return list;
	}

	/// <summary>
	/// Keeps only directions whose status is EMPTY, so both failed and completed directions are
	/// left out.
	/// </summary>
	public List<List<BoardTile>> GetNonCompleteSumList() {
		List<List<BoardTile>> list = new List<List<BoardTile>> ();
		if (upDirLists.Count > 0 && upStatus == SUM_STATUS.EMPTY) {
			list.Add(upDirLists);
		}
		
		if (upRightDirLists.Count > 0 && upRightStatus == SUM_STATUS.EMPTY) {
			list.Add(upRightDirLists);
		}
		
		if (downRightDirLists.Count > 0 && downRightStatus == SUM_STATUS.EMPTY) {
			list.Add(downRightDirLists);
		}
		
		if (downDirLists.Count > 0 && downStatus == SUM_STATUS.EMPTY) {
			list.Add(downDirLists);
		}
		
		if (downLeftDirLists.Count > 0 && downLeftStatus == SUM_STATUS.EMPTY) {
			list.Add(downLeftDirLists);
		}
		
		if (upLeftDirLists.Count > 0 && upLeftStatus == SUM_STATUS.EMPTY) {
			list.Add(upLeftDirLists);
		}
		
		return list;
	}


	#endregion

	/// <summary>
	/// Sets the shadow sprite with the same "block_0" naming as PlaceBlock; PlaceBlock calls this
	/// to hide the shadow.
	/// </summary>
	public void SetBlockShadow(bool isActive, int num) {
		blockShadow.GetComponent<tk2dSprite>().spriteName = "block_0" + num.ToString();
		blockShadow.SetActive(isActive);
	}

	//Tween Animation

	/// <summary>
	/// Fades the tile in.
	/// </summary>
	public void FadeInTile(float time = 0.3f) {
		// The background always fades in, while the mirror, hint and fixed die fade in only if
		// they are currently active.
		FadeInBgTile(time);

		FadeInMirror(time);

		FadeInHint(time);

		FadeInFixedDice(time);
	}

	public void FadeInBgTile(float time) {
		bgTile.FadeIn(time, 1f, null);
	}

	public void FadeInMirror (float time) {
		if (mirror.activeSelf) {
			mirror.FadeIn(time, 1f, null);
		}
	}

	public void FadeInHint(float time) {
		if (hintDice.activeSelf) {
			hintDice.transform.Find("HintDice").gameObject.FadeIn(time, 1f, null);
		}
	}

	public void FadeInFixedDice(float time) {
		if (fixedDice.activeSelf) {
			fixedDice.FadeIn(time, 1f, null);
		}
	}

	/// <summary>
	/// Fades the sticker and question mark on all six labels, whether or not that direction has a
	/// sum.
	/// </summary>
	public void FadeInMystery(float time) {
		//Up
		sumUp.transform.Find("Mystery/Sticker").gameObject.FadeIn(time, 1f, null);
		sumUp.transform.Find("Mystery/Sticker/QuestionMark").gameObject.FadeIn(time, 1f, null);
		//upright
		sumUpRight.transform.Find("Mystery/Sticker").gameObject.FadeIn(time, 1f, null);
		sumUpRight.transform.Find("Mystery/Sticker/QuestionMark").gameObject.FadeIn(time, 1f, null);
		//downright
		sumDownRight.transform.Find("Mystery/Sticker").gameObject.FadeIn(time, 1f, null);
		sumDownRight.transform.Find("Mystery/Sticker/QuestionMark").gameObject.FadeIn(time, 1f, null);
		//down
		sumDown.transform.Find("Mystery/Sticker").gameObject.FadeIn(time, 1f, null);
		sumDown.transform.Find("Mystery/Sticker/QuestionMark").gameObject.FadeIn(time, 1f, null);
		//downleft
		sumDownLeft.transform.Find("Mystery/Sticker").gameObject.FadeIn(time, 1f, null);
		sumDownLeft.transform.Find("Mystery/Sticker/QuestionMark").gameObject.FadeIn(time, 1f, null);
		//upleft
		sumUpLeft.transform.Find("Mystery/Sticker").gameObject.FadeIn(time, 1f, null);
		sumUpLeft.transform.Find("Mystery/Sticker/QuestionMark").gameObject.FadeIn(time, 1f, null);
	}

	public void FadeInSumArea(float time) {
		//Up 
		sumUp.transform.Find("Bg").gameObject.FadeIn(time, 1f, null);
		sumUp.transform.Find("Number").gameObject.FadeIn(time, 1f, null);
		//upright
		sumUpRight.transform.Find("Bg").gameObject.FadeIn(time, 1f, null);
		sumUpRight.transform.Find("Number").gameObject.FadeIn(time, 1f, null);
		//downright
		sumDownRight.transform.Find("Bg").gameObject.FadeIn(time, 1f, null);
		sumDownRight.transform.Find("Number").gameObject.FadeIn(time, 1f, null);
		//down
		sumDown.transform.Find("Bg").gameObject.FadeIn(time, 1f, null);
		sumDown.transform.Find("Number").gameObject.FadeIn(time, 1f, null);
		//downleft
		sumDownLeft.transform.Find("Bg").gameObject.FadeIn(time, 1f, null);
		sumDownLeft.transform.Find("Number").gameObject.FadeIn(time, 1f, null);
		//upleft
		sumUpLeft.transform.Find("Bg").gameObject.FadeIn(time, 1f, null);
		sumUpLeft.transform.Find("Number").gameObject.FadeIn(time, 1f, null);
	}

	// 합블록 클릭시.
	private void OnClickSumArea(tk2dUIItem item) {
		// Maps the clicked label to its direction list by the object's name and highlights those
		// tiles.
		BMSoundHelper.Play ("button");
		
		List<BoardTile> list = GetBoardTileList(item.gameObject);
		StartAnimationSumList(list);

		// In this tutorial step, clicking a sum label counts as the player's click on the target.
		if (TutorialOverlayHandler.IsActive() && TutorialOverlayHandler.GetActiveTutorialId() == "CoPlayTutorial_4") {
			Scene.SendMessage<TutorialOverlayHandler>("OnClickTarget");
		}
	}

	#region Sum Area Animation 

	/// <summary>
	/// Stops the previous highlight first, so its tweens are killed and its tiles' foregrounds are
	/// reset before the new list is stored.
	/// </summary>
	public void StartAnimationSumList(List<BoardTile> list, bool isLoop = false) {
		StopAnimationSumList ();
		sumAniCoroutine = CoShowSumList (list, isLoop);
		sumTileAniList = list;
		StartCoroutine (sumAniCoroutine);
	}

	/// <summary>
	/// Matches the label object by name; any name that is not one of the five listed falls through
	/// to the up-left list.
	/// </summary>
	private List<BoardTile> GetBoardTileList(GameObject go) {
		// fp 리스트 key 순서 
		if (go.name == "Up") {
			return upDirLists;
		} else if (go.name == "UpRight") {
			return upRightDirLists;
		} else if (go.name == "DownRight") {
			return downRightDirLists;
		} else if (go.name == "Down") {
			return downDirLists;
		} else if (go.name == "DownLeft") {
			return downLeftDirLists;
		}  
		return upLeftDirLists;
	}

	/// <summary>
	/// Starts every tile's tween at once and then ends after 0.2 s. The tweens keep running on
	/// their own after that.
	/// </summary>
	public IEnumerator CoShowSumList(List<BoardTile> list, bool isLoop) {
		for (int i = 0; i < list.Count; i++) {
			list [i].AnimationSumList (isLoop);
		}
		yield return new WaitForSeconds (0.2f);
	}

	/// <summary>
	/// Tweens the foreground alpha from 120/255 down to 0 over 0.75 s as a yoyo. It runs 3 loops,
	/// or endlessly when isLoop is true, since -1 means infinite. The tween id is this tile's
	/// transform instance ID, which is what StopAnimationSumList passes to HOTween.Kill. When the
	/// loops finish, SetBlockForegroundInit restores the foreground.
	/// </summary>
	private void AnimationSumList(bool isLoop) {
		int loops = 3;
		if(isLoop)
			loops = -1;// infinite
		tk2dSprite tkSprite = blockFg.GetComponent<tk2dSprite> ();
		tkSprite.color = new Color (255f / 255f, 206f / 255f, 144f / 255f, 120f / 255f);
		Color color = new Color (255f / 255f, 206f / 255f, 144f / 255f, 0f / 255f);
		TweenParms parms = new TweenParms ().
			Prop ("color", color).
				IntId (transform.gameObject.transform.GetInstanceID ()).
				Ease (EaseType.EaseInCubic).
				Loops (loops, LoopType.Yoyo).
				OnComplete (() => {
					SetBlockForegroundInit ();
				});
		blockFg.SetActive (true);
		HOTween.To (tkSprite, 0.75f, parms);
	}
	
	/// <summary>
	/// Kills the stored list's tweens by each tile's transform instance ID and restores their
	/// foregrounds, then drops the list so a second call does nothing.
	/// </summary>
	public void StopAnimationSumList() {
		if (sumAniCoroutine != null) {
			StopCoroutine (sumAniCoroutine);
			sumAniCoroutine = null;
		}

		if (sumTileAniList != null) {
			for (int i = 0; i < sumTileAniList.Count; i++) {
				HOTween.Kill(sumTileAniList[i].transform.GetInstanceID());
				sumTileAniList[i].SetBlockForegroundInit();
			}
			sumTileAniList = null;
		}
	}
	
	/// <summary>
	/// Restores the red tint that the fail blink shows and hides the foreground. The highlight
	/// tween and CoFailSum share this same blockFg object.
	/// </summary>
	public void SetBlockForegroundInit() {
		tk2dSprite tkSprite = blockFg.GetComponent<tk2dSprite> ();
		tkSprite.color = new Color (230f / 255f, 29f / 255f, 29f / 255f, 75f / 255f);
		blockFg.SetActive (false);
	}

	#endregion
	
	/// <summary>
	/// Stops the blink loops and clears their handles when the component is disabled.
	/// </summary>
	private void OnDisable() {
		StopFailCoroutine (DIRECTION.A);
		StopFailCoroutine (DIRECTION.B);
		StopFailCoroutine (DIRECTION.C);
		StopFailCoroutine (DIRECTION.D);
		StopFailCoroutine (DIRECTION.E);
		StopFailCoroutine (DIRECTION.F);
	}

	#region Sum확인 관련 

	/// <summary>
	/// True when bt is in at least one of the six direction lists.
	/// </summary>
	private bool IsContainsList(BoardTile bt) {
		bool isContains = false;
		if (upDirLists.Count > 0 && upDirLists.Contains(bt) ) {
			isContains = true;
		}
		
		if (upRightDirLists.Count > 0 && upRightDirLists.Contains(bt)) {
			isContains = true;
		}
		
		if (downRightDirLists.Count > 0 && downRightDirLists.Contains(bt)) {
			isContains = true;
		}
		
		if (downDirLists.Count > 0&& downDirLists.Contains(bt) ) {
			isContains = true;
		}
		
		if (downLeftDirLists.Count > 0 && downLeftDirLists.Contains(bt) ) {
			isContains = true;
		}
		
		if (upLeftDirLists.Count > 0 && upLeftDirLists.Contains(bt)) {
			isContains = true;
		}
		
		return isContains;
	}

	/// <summary>
	/// Returns null for NONE or any combined value, which makes SetTileFailAndComplete draw
	/// nothing.
	/// </summary>
	private GameObject GetSumDirObject(DIRECTION dir) {
		if (dir == DIRECTION.A) {
			return sumUp;
		} else if (dir == DIRECTION.B) {
			return sumUpRight;
		} else if (dir == DIRECTION.C) {
			return sumDownRight;
		} else if(dir == DIRECTION.D) {
			return sumDown;
		} else if(dir == DIRECTION.E) {
			return sumDownLeft;
		} else if (dir == DIRECTION.F) {
			return sumUpLeft;
		}  
		return null;
	}

	/// <summary>
	/// Each branch compares dir for equality, so a combined value stops nothing. Clearing the
	/// handle makes a repeat call safe.
	/// </summary>
	private void StopFailCoroutine(DIRECTION dir) {
		if (dir == DIRECTION.A && upfailCoroutine != null) {
			StopCoroutine (upfailCoroutine);
			upfailCoroutine = null;
		}

		if (dir == DIRECTION.B && upRightfailCoroutine != null) {
			StopCoroutine (upRightfailCoroutine);
			upRightfailCoroutine = null;
		}
		
		if (dir == DIRECTION.C && downRightfailCoroutine != null) {
			StopCoroutine (downRightfailCoroutine);
			downRightfailCoroutine = null;
		}
		if (dir == DIRECTION.D && downfailCoroutine != null) {
			StopCoroutine (downfailCoroutine);
			downfailCoroutine = null;
		}
		if (dir == DIRECTION.E && downLeftfailCoroutine != null) {
			StopCoroutine (downLeftfailCoroutine);
			downLeftfailCoroutine = null;
		}
		if (dir == DIRECTION.F && upLeftfailCoroutine != null) {
			StopCoroutine (upLeftfailCoroutine);
			upLeftfailCoroutine = null;
		}
	}

	/// <summary>
	/// True if any parent sum has completed every direction in which it includes this tile. For
	/// example, if a parent counts this tile in both its up and down lists, sumDir is A|D. A
	/// CurrentDirection of A alone then does not count as complete for that parent.
	/// </summary>
	public bool IsTileComplete(DIRECTION dir) {
		if (parentSumTile.Count > 0) {
			for (int i = 0; i < parentSumTile.Count; i++) {
				// 해당 타일과 연결된 sum tile에 타일이 속한 리스트(A~F)의 dir을 가지고 옴 
				DIRECTION sumDir = parentSumTile[i].GetSumDir(this);

				if (parentSumTile[i].CurrentDirection != DIRECTION.NONE && sumDir != DIRECTION.NONE && 
					(parentSumTile[i].CurrentDirection & sumDir) == sumDir) {
					return true;
				}
			}
		}
		return false;		
	}

	/// <summary>
	/// Rebuilds CurrentDirection from the six statuses, with the same result as the IsSumComplete
	/// getter.
	/// </summary>
	private void SetCurrentDirection() {
		if (upStatus == SUM_STATUS.COMPLETE) {
			if ((this.CurrentDirection & DIRECTION.A) != DIRECTION.A) {
				this.CurrentDirection |= DIRECTION.A;
			}
		} else {
			if ((this.CurrentDirection & DIRECTION.A) == DIRECTION.A) {
				// The bit is XORed only after checking that it is set, because XOR on a clear bit
				// would set it instead.
				this.CurrentDirection ^= DIRECTION.A;
			}
		}

		if (upRightStatus == SUM_STATUS.COMPLETE) {
			if ((this.CurrentDirection & DIRECTION.B) != DIRECTION.B) {
				this.CurrentDirection |= DIRECTION.B;
			}
		} else {
			if ((this.CurrentDirection & DIRECTION.B) == DIRECTION.B) {
				this.CurrentDirection ^= DIRECTION.B;
			}
		}

		if (downRightStatus == SUM_STATUS.COMPLETE) {
			if ((this.CurrentDirection & DIRECTION.C) != DIRECTION.C) {
				this.CurrentDirection |= DIRECTION.C;
			}
		} else {
			if ((this.CurrentDirection & DIRECTION.C) == DIRECTION.C) {
				this.CurrentDirection ^= DIRECTION.C;
			}
		}

		if (downStatus == SUM_STATUS.COMPLETE) {
			if ((this.CurrentDirection & DIRECTION.D) != DIRECTION.D) {
				this.CurrentDirection |= DIRECTION.D;
			}
		} else {
			if ((this.CurrentDirection & DIRECTION.D) == DIRECTION.D) {
				this.CurrentDirection ^= DIRECTION.D;
			}
		}

		if (downLeftStatus == SUM_STATUS.COMPLETE) {
			if ((this.CurrentDirection & DIRECTION.E) != DIRECTION.E) {
				this.CurrentDirection |= DIRECTION.E;
			}
		} else {
			if ((this.CurrentDirection & DIRECTION.E) == DIRECTION.E) {
				this.CurrentDirection ^= DIRECTION.E;
			}
		}

		if (upLeftStatus == SUM_STATUS.COMPLETE) {
			if ((this.CurrentDirection & DIRECTION.F) != DIRECTION.F) {
				this.CurrentDirection |= DIRECTION.F;
			}
		} else {
			if ((this.CurrentDirection & DIRECTION.F) == DIRECTION.F) {
				this.CurrentDirection ^= DIRECTION.F;
			}
		}
	}

	/// <summary>
	/// 다른 블록중 자신이 속한 sum lists와 비교하여 속한 sum 리스트의 dir을 가지고 옴 
	/// </summary>
	public DIRECTION GetSumDir(BoardTile bt) {
		// Returns every direction of this tile whose list contains bt, ORed together, or NONE if
		// bt is in none of them.
		DIRECTION dir = DIRECTION.NONE;
		if (upDirLists.Contains(bt)) {
			dir |= DIRECTION.A;
		}
		
		if (upRightDirLists.Contains(bt)) {
			dir |= DIRECTION.B;
		}
		
		if (downRightDirLists.Contains(bt)) {
			dir |= DIRECTION.C;
		}
		
		if (downDirLists.Contains(bt)) {
			dir |= DIRECTION.D;
		}
		
		if (downLeftDirLists.Contains(bt)) {
			dir |= DIRECTION.E;
		}
		
		if (upLeftDirLists.Contains(bt)) {
			dir |= DIRECTION.F;
		}
		return dir;
	}

	#endregion
}
