/*
 * Runs the puzzle play scene. Drag input moves blocks onto board tiles and moves placed dice back
 * off them. A placement also fills the tile's mirror group, raises OnChangedSum and checks for a
 * clear, which leads through the clear popup to the next level or back to a menu. A coroutine
 * counts idle time to nudge the player with hint and sum animations. Hints cost coins or a watched
 * reward video. OnEnterScene must run before input arrives, and OnLeaveScene undoes its
 * subscriptions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriveLio;
using PriveLio.Context;
using BMCommon;

public class PlaySceneHandler : MonoBehaviour , IGameScene, IHandlerBase
{
	[SerializeField] private Camera cam;
	[SerializeField] private GameObject curtain;
	/// <summary>
	/// Static and raised with each tile whose sum may have changed after a placement, an undo or a
	/// hint; it is null-checked before every call because nothing may be subscribed.
	/// </summary>
	public static Action<BoardTile> OnChangedSum;
	public Board board;
	public GameObject hintButton;
	public GameObject freeHintButton;
	public GameObject replayButton;

	/// <summary>
	/// Counts hint-button bounces so the notice sound plays only on every third one.
	/// </summary>
	public int hintAniCount;
	
	protected Block selectedBlock;
	private Vector3 selectedBlockOriginPos;
	private Vector3 touchBeginPos;
	private BoardTile selectedBoardTile;
	private Vector3 selectedDiceOriginPos;
	private Vector3 touchBeginPosForDice;
	private int currentLevelIndex;

	/// <summary>
	/// Seconds of idle time before the hint button bounces and before the shortest sum list
	/// animates.
	/// </summary>
	private float HINT_ANI_TIME = 15f;
	private float SUM_ANI_TIME = 7f;

	/// <summary>
	/// Both are set back to zero by every down and up input, so they measure time since the player
	/// last touched the board.
	/// </summary>
	private float elapsedHintTime;
	private float elapsedSumTime;
	/// <summary>
	/// Kept so OnLeaveScene can stop this exact enumerator.
	/// </summary>
	private IEnumerator hintAnimationTimer;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnEnterScene(object obj)
	{
		// These events are static, so each subscription here is matched by an unsubscription in
		// OnLeaveScene; without it the handlers would keep firing after the scene leaves.
		BlockInputManager.OnMouseDragEvent += OnDragMouse;
		BlockInputManager.OnMouseDownEvent += OnDownMouse;
		BlockInputManager.OnMouseUpEvent += OnUpMouse;

		TileInputManager.OnMouseDragEvent += OnDragMouseForTile;
		TileInputManager.OnMouseDownEvent += OnDownMouseForTile;
		TileInputManager.OnMouseUpEvent += OnUpMouseForTile;
		
		AdManager.OnClosed += OnClosedAds;

		elapsedHintTime = 0f;
		elapsedSumTime = 0f;
		hintAniCount = 0;

		if (!BMSoundHelper.IsPlaying("play_bgm"))
		{
			BMSoundHelper.PlayBGM ("play_bgm", 0);
		}

		// With no selection yet, play starts on the first package and that package's first level.
		if (DataContainer<Data.Root>.Data.currentPackage == null)
		{
			DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.packages [0];
		}
		
		if (DataContainer<Data.Root>.Data.currentLevel == null)
		{
			DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels [0];
		}
		
		// Recorded before InitGame so the clear flow and ClearLevel can step through levels from
		// this index.
		currentLevelIndex = DataContainer<Data.Root>.Data.currentLevel.index;

		InitGame ();
		Scene.ShowOverlay ("CommonOverlay", CommonOverlayHandler.OVERLAY_TYPE.PLAY);

		hintAnimationTimer = CoHintAnimationTimer ();
		StartCoroutine (hintAnimationTimer);

		PlayerPrefs.SetInt ("everPlayed", 1);
	}

	public void OnLeaveScene()
	{
		BlockInputManager.OnMouseDragEvent -= OnDragMouse;
		BlockInputManager.OnMouseDownEvent -= OnDownMouse;
		BlockInputManager.OnMouseUpEvent -= OnUpMouse;
		
		TileInputManager.OnMouseDragEvent -= OnDragMouseForTile;
		TileInputManager.OnMouseDownEvent -= OnDownMouseForTile;
		TileInputManager.OnMouseUpEvent -= OnUpMouseForTile;
		
		AdManager.OnClosed -= OnClosedAds;

		TutorialOverlayHandler.Deactivate ();
		this.hintButton.SetActive (false);
		this.freeHintButton.SetActive (false);
		this.replayButton.SetActive (false);
		Scene.CloseOverlay ("CommonOverlay");
		StopCoroutine (hintAnimationTimer);
	}

	public void DoDataExchange()
	{

	}

	/// <summary>
	/// Ends a block drag: the block is placed on a valid tile under it, otherwise it snaps back to
	/// where it was picked up.
	/// </summary>
	private void OnUpMouse()
	{
		elapsedHintTime = 0f;
		elapsedSumTime = 0f;
		if (Scene.IsLocked)
		{
			return;
		}
		
		if (Scene.IsPopupOpen ())
		{
			return;
		}

		if (selectedBlock == null)
		{
			return;
		}
		
		BoardTile bt = CheckTargetBoardTile (selectedBlock);
		
		if (bt == null)
		{
			ReturnBlock ();
		}
		else
		{
			PlaceBlock (bt);
		}
	}

	private void OnDownMouse(Block block)
	{
		elapsedHintTime = 0f;
		elapsedSumTime = 0f;
		if (Scene.IsLocked)
		{
			return;
		}
		
		if (Scene.IsPopupOpen ())
		{
			return;
		}

		if (block == null)
		{
			return;
		}
		
		// A block still snapping back cannot be picked up again until it arrives.
		if (block.IsSnapping)
		{
			return;
		}
		
		//click sound
		BMSoundHelper.Play("block");
		
		// Only the first block touched is taken; later downs leave the current selection alone.
		if (selectedBlock == null)
		{
			selectedBlock = block;
			// The start position is copied so ReturnBlock can snap the block back to it.
			selectedBlockOriginPos = new Vector3 (block.transform.position.x, block.transform.position.y, block.transform.position.z);
			
			touchBeginPos = cam.ScreenToWorldPoint (UnityEngine.Input.mousePosition);
		}
	}

	/// <summary>
	/// Moves the selected block with the pointer and redraws the drop shadow, clearing every shadow
	/// first so that only the current target tile shows one.
	/// </summary>
	private void OnDragMouse()
	{
		if (Scene.IsLocked)
		{
			return;
		}
		
		if (Scene.IsPopupOpen ())
		{
			return;
		}
		
		if (selectedBlock == null)
		{
			return;
		}

		Vector3 newPos = GetSelectedBlockPickUpPos ();
		
		selectedBlock.transform.position = newPos;
		
		board.HideAllTileShadows ();
		
		BoardTile bt = CheckTargetBoardTile (selectedBlock);
		
		if (bt != null)
		{
			bt.SetBlockShadow (true, selectedBlock.number);
		}
		
	}
	
	/// <summary>
	/// Looks up the tile under the selected block's current position and returns null when there is
	/// none, when it is inactive, or when it cannot take a block.
	/// </summary>
	protected virtual BoardTile CheckTargetBoardTile(Block b)
	{
		BoardTile bt = board.GetTileByPos (selectedBlock.transform.position);
		if (bt == null)
		{
			return null;
		}

		if (!bt.isActive)
		{
			return null;
		}

		if (!bt.CanPlaceBlock)
		{
			return null;
		}
		
		return bt;
	}

	private Vector3 GetSelectedBlockPickUpPos()
	{
		Vector3 pos = cam.ScreenToWorldPoint (Input.mousePosition);
		
		float offsetY = 1.732f;
		
		// The block is raised by offsetY above the pointer and given a z 10 lower than its start
		// position.
		Vector3 newPos = new Vector3 (pos.x, pos.y + offsetY, selectedBlockOriginPos.z - 10f);
		
		return newPos;
	}

	private void ReturnBlock()
	{
		if (selectedBlock != null)
		{
			ResetSelectedBlockWithSound ();
		}
	}

	/// <summary>
	/// Snaps the selected block back to its pick-up position and clears the selection.
	/// </summary>
	protected void ResetSelectedBlockWithSound(bool playSound = true)
	{
		this.selectedBlock.SnapTo (selectedBlockOriginPos, false);
		this.selectedBlock = null;
	}

	/// <summary>
	/// Resets the board for the current level. It clears plus icons and tiles, generates new tiles
	/// (OnCompleteGenerateBoard runs when that finishes) and sets up the blocks, then swaps any
	/// running tutorial for the one available at this global level number.
	/// </summary>
	private void InitGame()
	{
		//stage analytic start
		string stageName = string.Format ("{0}_{1}", DataContainer<Data.Root>.Data.currentPackage.name, DataContainer<Data.Root>.Data.currentLevel.index + 1);
		// The stage name is the package name and the one-based level number; package "A" at index
		// 0 gives "A_1".
		DWATTHelper.startStageEvent (stageName);
		board.ClearPlusIcons ();
		board.ClearBoardTile ();
		board.GenerateBoardTiles (OnCompleteGenerateBoard);
		board.InitBoardBlock ();
		
		if (TutorialOverlayHandler.IsActive())
		{
			TutorialOverlayHandler.Deactivate();
		}
		
		string availableTutorialID = TutorialOverlayHandler.GetAvailable (GetGlobalLevelNumber());
		if (availableTutorialID != null)
		{
			TutorialOverlayHandler.Activate (availableTutorialID);
		}
	}

	/// <summary>
	/// Puts the selected block's number on the target tile, copies it to every other tile in the
	/// same mirror group, creates a new block with the same number for the board, discards the
	/// dragged block and then checks for a clear.
	/// </summary>
	private void PlaceBlock(BoardTile targetTile)
	{
		//set sound
		BMSoundHelper.Play("block_put");

		int selectedBlockNumber = selectedBlock.number;

		//place
		targetTile.PlaceBlock(selectedBlockNumber);

		// Mirror group 0 means the tile has no group; otherwise each other member gets the same
		// number and its own OnChangedSum.
		if (targetTile.mirrorGroupNumber != 0)
		{
			List<BoardTile> sameGroups = board.FindSameMirrorGroups(targetTile.mirrorGroupNumber);
			for (int i = 0; i < sameGroups.Count; i++)
			{
				if (sameGroups[i] == targetTile)
				{
					continue;
				}
				
				sameGroups[i].PlaceBlock(selectedBlockNumber);
				
				if (OnChangedSum != null)
				{
					OnChangedSum(sameGroups[i]);
				}
			}
		}
		
		Block block = board.GenerateBlock (selectedBlockNumber);
		board.RefreshBoardBlock (block);
		
		if (OnChangedSum != null)
		{
			OnChangedSum(targetTile);
		}
		
		board.lastPlaceTile = targetTile;
		selectedBlock.Abandon ();
		selectedBlock = null;
		CheckClear ();
		
		if (TutorialOverlayHandler.IsActive ())
		{
			// These tutorial steps move forward when a block is placed.
			if (TutorialOverlayHandler.GetActiveTutorialId () == "CoPlayTutorial_1"
				||
				TutorialOverlayHandler.GetActiveTutorialId () == "CoPlayTutorial_3"
				||
				TutorialOverlayHandler.GetActiveTutorialId () == "CoPlayTutorial_Wrong")
			{
				Scene.SendMessage<TutorialOverlayHandler>("OnClickTarget", null);
			}
		}
	}

	/// <summary>
	/// On a full clear the scene is locked while the clear effect plays, and EndClearEffect unlocks
	/// it. Otherwise, if ClearedMaxMysteryGroupNumber returns a group number, the next group is
	/// opened; a result of 2 opens group 3, and -1 opens none.
	/// </summary>
	private void CheckClear()
	{
		if (board.IsClear ())
		{
			//stage analytic finish
			DWATTHelper.endStageEvent(true, 1);
			
			Scene.Lock ();
			
			StartCoroutine(board.ShowClearEffect(EndClearEffect));
		}
		else
		{
			int clearedMaxMysValue = board.ClearedMaxMysteryGroupNumber();
			if(clearedMaxMysValue != -1)
			{
				board.OpenMysteryGroup (clearedMaxMysValue+1);
			}
		}
	}

	private void EndClearEffect()
	{
		
		Scene.Unlock ();
		
		Scene.ShowPopup ("ClearPopup", null, delegate(object result) {
			int currentPackIndex = DataContainer<Data.Root>.Data.GetPackageIndex(DataContainer<Data.Root>.Data.currentPackage);
			// Read before SaveClearData, which sets Cleared to true, so that the reward is only
			// granted on the first clear.
			bool isFirstClear = !DataContainer<Data.Root>.Data.currentLevel.record.Cleared;
			
			SaveClearData();
			
			if(CommonFunc.IsRewardLevel(currentPackIndex, currentLevelIndex) && isFirstClear)
			{
				int rewardCoin = CommonValue.REWARD_LEVEL_DATA.FirstOrDefault(n => n.packIdx == currentPackIndex && n.levelIdx == currentLevelIndex).coin;
				
				// The reward popup is queued, and moving on from the clear popup waits until it
				// closes, using the close type the clear popup returned.
				Scene.QueuePopup ("RewardPopup", rewardCoin, delegate(object after) {

					Scene.SendMessage<CommonOverlayHandler>("UpdateCoin", false);
					TransferFromClearPopup((ClearPopupHandler.CLEAR_CLOSE_TYPE) result);
				});
			}
			else
			{
				TransferFromClearPopup((ClearPopupHandler.CLEAR_CLOSE_TYPE) result);
			}
		});
	}

	/// <summary>
	/// Marks the level cleared and saves it, then remembers it as the last cleared level; both
	/// happen only on its first clear. Clearing the last level of the package, index levels.Length
	/// - 1 (29 of 30), also marks the package cleared.
	/// </summary>
	private void SaveClearData()
	{
		Data.Level curLevel = DataContainer<Data.Root>.Data.currentLevel;
		Data.Package curPackage = DataContainer<Data.Root>.Data.currentPackage;

		if(!curLevel.record.Cleared)
		{
			curLevel.record.Cleared = true;
			curLevel.SaveContext();
			PlayerPrefs.SetInt("LastClearedPackageIndex", DataContainer<Data.Root>.Data.GetPackageIndex(curPackage));
			PlayerPrefs.SetInt("LastClearedLevelIndex", curLevel.index);
			PlayerPrefs.Save();
		}
		
		if(curPackage.levels.Length-1 == curLevel.index && !curPackage.record.Cleared)
		{
			curPackage.record.Cleared = true;
			curPackage.SaveContext();
		}
	}

	private void TransferFromClearPopup(ClearPopupHandler.CLEAR_CLOSE_TYPE result)
	{
		if (result == ClearPopupHandler.CLEAR_CLOSE_TYPE.NEXT)
		{
			ClearLevel();
		}
		else
		{
			Scene.ChangeTo("LevelScene");
		}
	}

	/// <summary>
	/// Static so it can be called per tile: it takes the dice off, advances the wrong-move tutorial
	/// step and reports the sum change.
	/// </summary>
	public static void UndoPlaceBlock(BoardTile bt)
	{
		bt.UndoDice();
		
		if (TutorialOverlayHandler.IsActive ()
			&& TutorialOverlayHandler.GetActiveTutorialId () == "CoPlayTutorial_Wrong")
		{
			Scene.SendMessage<TutorialOverlayHandler>("OnClickTarget", null);
		}
		
		if (OnChangedSum != null)
		{
			OnChangedSum(bt);
		}
	}

	/// <summary>
	/// Advances to the next level in the same package and rebuilds the board in place. Past the
	/// last level it goes to the package scene instead.
	/// </summary>
	private void ClearLevel()
	{
		if (currentLevelIndex < DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1)
		{
			currentLevelIndex++;
			DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels[currentLevelIndex];
			InitGame();
			Scene.SendMessage<CommonOverlayHandler>("SetLevelText", null);

			if(!PlayerPrefs.HasKey("RatedUs"))
			{
				int global = GetGlobalLevelNumber();
				// Without a saved RatedUs key, the rating prompt appears at global level 36 and at
				// 1, 51, 101 and so on, where global % 50 == 1.
				if(global == 36 || ((global % 50) == 1))
				{
					Scene.ShowPopup("HavingFunPopup", null, RateCallback);
				}
			}
		}
		else
		{
			Scene.ChangeTo ("PackageScene");
		}
	}

	/// <summary>
	/// Ends a dice drag from a board tile. Dropping the dice anywhere clears the tile's number,
	/// undoes the placement (or the whole mirror group's) and returns the hidden dice to its
	/// original position.
	/// </summary>
	private void OnUpMouseForTile()
	{
		elapsedHintTime = 0f;
		elapsedSumTime = 0f;
		if (Scene.IsLocked)
		{
			return;
		}
		
		if (selectedBoardTile == null)
		{
			return;
		}
		
		if (Scene.IsPopupOpen ())
		{
			return;
		}
		
		if (selectedBoardTile.dice.activeSelf)
		{
			// Mirror group members are undone along with the dragged tile; the dragged tile itself
			// is also in that list, so it is undone there once.
			selectedBoardTile.number = 0;
			
			if (selectedBoardTile.mirrorGroupNumber != 0)
			{
				List<BoardTile> sameGroups = board.FindSameMirrorGroups(selectedBoardTile.mirrorGroupNumber);
				for (int i = 0; i < sameGroups.Count; i++)
				{
					UndoPlaceBlock(sameGroups[i]);
				}
			}
			else
			{
				UndoPlaceBlock(selectedBoardTile);
			}
			
			selectedBoardTile.dice.transform.position = selectedDiceOriginPos;
			selectedBoardTile.dice.SetActive(false);
			selectedBoardTile = null;
		}
	}

	private void OnDownMouseForTile(Tile tile)
	{
		elapsedHintTime = 0f;
		elapsedSumTime = 0f;
		if (Scene.IsLocked)
		{
			return;
		}
		
		if (Scene.IsPopupOpen ())
		{
			return;
		}
		
		BoardTile bt = null;
		if (tile != null)
		{
			bt = (BoardTile)tile;
		}
		
		// Fixed dice and hint dice cannot be moved; touching one plays the wrong sound.
		if (bt.fixedDice.activeSelf || bt.hintDice.activeSelf)
		{
			BMSoundHelper.Play("wrong");
			
			return;
		}
		
		if (!bt.dice.activeSelf)
		{
			return;
		}

		if (selectedBoardTile == null)
		{
			selectedBoardTile = bt;
			
			// A tile filled by a hint is also locked, so the selection is dropped at once.
			if (selectedBoardTile.usedHint)
			{
				selectedBoardTile = null;
				return;
			}
			
			selectedDiceOriginPos = new Vector3 (bt.dice.transform.position.x, bt.dice.transform.position.y, bt.dice.transform.position.z);
			
			touchBeginPosForDice = Scene.SceneCamera.ScreenToWorldPoint(Input.mousePosition);
		}
	}

	/// <summary>
	/// Moves the picked dice with the pointer while a tile is selected.
	/// </summary>
	private void OnDragMouseForTile()
	{
		if (Scene.IsLocked)
		{
			return;
		}
		
		if (Scene.IsPopupOpen ())
		{
			return;
		}
		
		
		if (selectedBoardTile == null)
		{
			return;
		}

		if (selectedBoardTile != null)
		{
			Vector3 newPos = GetSelectedDicePickPos();
			selectedBoardTile.dice.transform.position = newPos;
		}
	}

	private Vector3 GetSelectedDicePickPos()
	{
		Vector3 pos = Scene.SceneCamera.ScreenToWorldPoint(Input.mousePosition);

		// Unlike a block, the dice follows the pointer exactly and only its z is lowered by 1.
		Vector3 newPos = new Vector3(pos.x, pos.y, selectedDiceOriginPos.z - 1f);
		return newPos;
	}

	/// <summary>
	/// Fills one tile through the board's hint and, unless it was paid for by a reward video,
	/// spends 45 coins. It then reports the sum change and checks for a clear, since a hint can
	/// complete the board.
	/// </summary>
	public void UseHint(bool isRewardAds)
	{
		if (!board.AvailableHint ())
		{
			return;
		}

		BMSoundHelper.Play ("hint_use");
		
		BoardTile bt = board.UseHint();
		
		if (bt == null)
		{
			PriveLio.Diagnostics.Debugger.Assert(bt != null, "PlaySceneHandler.UseHint bt is null");
			return;
		}
		
		if (TutorialOverlayHandler.IsActive() && TutorialOverlayHandler.GetActiveTutorialId() == "CoPlayTutorial_5")
		{
			Scene.SendMessage<TutorialOverlayHandler>("OnClickTarget", null);
		}
		
		if(!isRewardAds)
		{
			Wallet.Use ("coin", 45, "hint");
			Scene.SendMessage<CommonOverlayHandler>("UpdateCoin", false);
		}

		if (OnChangedSum != null)
		{
			OnChangedSum(bt);
		}
		
		CheckClear ();
	}

	/// <summary>
	/// Like CheckTargetBoardTile but it looks up the tile under the pointer rather than the block,
	/// and skips the isActive check.
	/// </summary>
	protected virtual BoardTile CheckTargetBoardTile2(Block b)
	{
		BoardTile bt = board.GetTileByPos (cam.ScreenToWorldPoint (Input.mousePosition));
		if (bt == null)
		{
			return null;
		}

		if (!bt.CanPlaceBlock)
		{
			return null;
		}
		
		return bt;
	}

	/// <summary>
	/// Runs until stopped and counts only frames with no popup open. Resetting to -1 and -2 rather
	/// than 0 means that, without input, the hint bounce repeats every 16 seconds and the sum
	/// animation every 9.
	/// </summary>
	private IEnumerator CoHintAnimationTimer()
	{
		while(true)
		{
			if(!Scene.IsPopupOpen())
			{
				elapsedHintTime += Time.deltaTime;
				elapsedSumTime += Time.deltaTime;

				if(elapsedHintTime >= HINT_ANI_TIME)
				{
					ShowHintAnimation();
					elapsedHintTime = -1f;
				}
				
				if(elapsedSumTime >= SUM_ANI_TIME)
				{
					ShowSumListAnimation();
					elapsedSumTime = -2f;
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Converts the package and level indexes into one running level number: the level counts of
	/// all earlier packages plus the one-based level index. With 30 levels per package, package
	/// index 1 and level index 4 give 30 + 4 + 1 = 35.
	/// </summary>
	private int GetGlobalLevelNumber() // global_level
	{
		int packageIndex = DataContainer<Data.Root>.Data.GetPackageIndex(DataContainer<Data.Root>.Data.currentPackage);
		int levelIndex = DataContainer<Data.Root>.Data.currentLevel.index;
		
		int packageSum = 0;
		for (int i = 0; i < DataContainer<Data.Root>.Data.packages.Length; i++)
		{
			if (packageIndex == i)
			{
				break;
			}
			packageSum += DataContainer<Data.Root>.Data.packages[i].levels.Length;
		}
		
		return packageSum + levelIndex + 1;
	}

	private void RateCallback(object result)
	{
		// The popup result is cast straight to bool: true leads to the rating popup, false to the
		// feedback popup.
		bool isSatisfaction = (bool) result;
		if(isSatisfaction)
		{
			Scene.ShowPopup ("RateUsPopup");
		}
		else
		{
			Scene.ShowPopup ("GiveUsFeedbackPopup");
		}
	}

	public void ShowHintAnimation()
	{
		// Sound plays when the count is 0, 3, 6…, while the bounce happens every time.
		if(hintAniCount % 3 == 0)
		{
			BMSoundHelper.Play("hint_notice");
		}
		hintButton.Bounce(1f, 1, 1.2f, null);
		hintAniCount++;
	}
	
	void OnClickHint()
	{
		//click sound
		BMSoundHelper.Play("button");
		
		int cnt = Wallet.GetItemCount ("coin");

		// Below the 45-coin hint cost, the store opens instead of using a hint.
		if (cnt < 45)
		{
			Scene.ShowPopup ("StorePopup", null, OnCloseStorePopup);
		}
		else
		{
			UseHint(false);
		}
	}

	void OnClickFreeHint()
	{
		//click sound
		BMSoundHelper.Play("button");
		
		// The scene stays locked while the video plays and is unlocked in the callback whether or
		// not the video succeeded.
		Scene.Lock();

		Platform.SetRecoverPoint ("videoad");
		AdManager.ShowVideo("HintRewardAds", delegate(bool success) {
			if (success)
			{
				RewardVideoAds.SetHintRewardAdsViewCount(RewardVideoAds.GetHintRewardAdsViewCount() + 1);
				UseHint(true);
			}
			
			Scene.Unlock();
			freeHintButton.SetActive(false);
			// Invoke finds the method by its name, so this string must match CheckRewardAds; the
			// one-second delay comes before the button is shown again.
			Invoke("CheckRewardAds", 1f);
		});
	}
	
	void OnClickReplay()
	{
		//click sound
		BMSoundHelper.Play("button");
		
		//stage analytic finish
		DWATTHelper.endStageEvent(false, 0);
		AdManager.ShowInterstitial ("ReplayButton", false, delegate(bool result) {
		});
		
		// The interstitial callback is empty, so the level restarts right away rather than after
		// the ad.
		InitGame();
	}
	
	void OnEscape()
	{
		Scene.ShowPopup ("PausePopup", null, OnClosePausePopup);
	}

	/// <summary>
	/// The free-hint button shows only from global level 10, while the board still offers a hint
	/// and reward videos are available.
	/// </summary>
	private void CheckRewardAds()
	{
		if (GetGlobalLevelNumber() >= 10
			&& board.AvailableHint()
			&& RewardVideoAds.IsAvailableHintRewardAds())
		{
			freeHintButton.SetActive(true);
		}
		else
		{
			freeHintButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// When the store closes without a purchase, the need-coins popup is offered if store reward
	/// videos are available.
	/// </summary>
	private void OnCloseStorePopup(object obj)
	{
		if (!StorePopupHandler.buyItem)
		{
			if (RewardVideoAds.IsAvailableStoreRewardAds())
			{
				Scene.ShowPopup ("NeedCoinsPopup");
			}
		}
	}

	/// <summary>
	/// Board generation callback: the play buttons appear only once the tiles exist, and the first
	/// five global levels also get the plus guide.
	/// </summary>
	private void OnCompleteGenerateBoard()
	{
		this.hintButton.SetActive (true);
		this.replayButton.SetActive (true);
		CheckRewardAds ();

		if(GetGlobalLevelNumber() <= 5)
		{
			this.board.SetPlusGuide();
		}
	}
	
	private void OnClosePausePopup(object obj)
	{
		// Any close type other than HOME or LEVEL keeps the player in the scene.
		PausePopupHandler.PAUSE_CLOSE_TYPE popupBtnType = (PausePopupHandler.PAUSE_CLOSE_TYPE) obj;
		if (popupBtnType == PausePopupHandler.PAUSE_CLOSE_TYPE.HOME)
		{
			Scene.ChangeTo("MainScene");
		}
		else if (popupBtnType == PausePopupHandler.PAUSE_CLOSE_TYPE.LEVEL)
		{
			Scene.ChangeTo ("LevelScene");
		}
	}
	
	private void OnClosedAds (AdManager.AdType adType)
	{
		// Only interstitial closes are counted, and each one may lead to the remove-ads popup.
		if (adType == AdManager.AdType.INTERSTITIAL)
		{
			Director.interstialShowCount++;
			
			if (RemoveAdsPopupHandler.IsAvailableRemoveAdsPopup())
			{
				Scene.ShowPopup("RemoveAdsPopup");
			}
		}
	}

	/// <summary>
	/// Skipped while a tutorial runs; otherwise the first tile of the shortest sum list animates
	/// the whole list.
	/// </summary>
	private void ShowSumListAnimation()
	{
		if (TutorialOverlayHandler.IsActive())
		{
			return;
		}

		List<BoardTile> tiles = board.GetShortestSumList ();
		if (tiles != null) //null-reference
		{
			tiles[0].StartAnimationSumList (tiles, false);
		}
	}

}
