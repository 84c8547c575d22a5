/*
 * Editor-side board tile that shows an entered answer and colours its six directional sum areas by
 * adding up the tiles listed for each direction. InitEditorTile copies a SumArea's six targets
 * into the sum properties and subscribes to EditorSceneHandler.OnChangedSum, so every raised
 * change re-runs the live check; ResetBoardTile undoes both. The live check leaves an unfinished
 * or wrong line at the default colour, while CheckSumValue, called on demand, marks it as failed.
 * Both checks read each listed tile's fixedDiceNumber and answer, and a direction whose list is
 * empty is skipped and keeps its colour.
 */
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using Data;

public class EditorTile : Tile {
    
    /// <summary>
    /// Stays false until Start, so OnValidate calls that Unity makes before then, such as on script
    /// load in the editor, do nothing.
    /// </summary>
    private bool _loaded = false;
    public TextMesh answerText;
	
	/// <summary>
	/// Tiles whose values are added up for each of the six sum directions; they are only read here,
	/// so whatever builds the board has to fill them, and an empty list makes both checks skip that
	/// direction.
	/// </summary>
	public List<EditorTile> upDirLists = new List<EditorTile>();
    public List<EditorTile> upRightDirLists = new List<EditorTile>();
    public List<EditorTile> downRightDirLists = new List<EditorTile>();
    public List<EditorTile> downDirLists = new List<EditorTile>();
    public List<EditorTile> downLeftDirLists = new List<EditorTile>();
    public List<EditorTile> upLeftDirLists = new List<EditorTile>();
    
    // Answer
    public new int Answer {
        get { return this.answer; }
        // Hides the base Answer. Zero means no answer and hides answerText; any other value shows
        // it and writes the number, e.g. 4 shows "4". answerText must be assigned before the first
        // set.
        set {
            this.answer = value;
            if (this.answer == 0) {
                this.answerText.gameObject.SetActive(false);
            } else {
                if (!this.answerText.gameObject.activeSelf) {
                    this.answerText.gameObject.SetActive(true);
                }
                this.answerText.text = this.answer.ToString();
            }
        }
    }
    
    /// <summary>
    /// Assigning each sum number to its own backing field re-runs the property setters with the
    /// serialized values, so an Inspector edit of those fields goes through the setters once the
    /// tile has started.
    /// </summary>
    private void OnValidate() {
        if (_loaded) {
            this.SumUpNumber = this.sumUpNumber;
            this.SumUpRightNumber = this.sumUpRightNumber;
            this.SumDownRightNumber = this.sumDownRightNumber;
            this.SumDownNumber = this.sumDownNumber;
            this.SumDownLeftNumber = this.sumDownLeftNumber;
            this.SumUpLeftNumber = this.sumUpLeftNumber;
        }
    }
    private void Start() {
        // The flag is set first so the OnValidate call below is not skipped; this pushes the
        // serialized sums through the setters once at startup.
        this._loaded = true;
        OnValidate();
    }

    // Edit Tile
    public void InitEditorTile(SumArea sumArea) {
        this.InitSumArea(sumArea);
        // Each call adds one subscription to the static event and ResetBoardTile removes one, so
        // calling this twice without a reset makes the check run twice per change.
        EditorSceneHandler.OnChangedSum += OnChangedSumTile;
    }

    private void InitSumArea(SumArea sumArea) {
        this.SumUpNumber = sumArea.up;
        this.SumUpRightNumber = sumArea.upRight;
        this.SumDownRightNumber = sumArea.downRight;
        this.SumDownNumber = sumArea.down;
        this.SumDownLeftNumber = sumArea.downLeft;
        this.SumUpLeftNumber = sumArea.upLeft;
    }
    // AD/DD 타일 활성화/비활성화
    public void SetTileActive(bool isActive) {
        this.isActive = isActive;
        // Only the InnerBg child is toggled; Transform.Find returns null if that child is missing,
        // and the SetActive call then throws.
        this.bgTile.transform.Find("InnerBg").gameObject.SetActive(isActive);
    } 
    
    // 타일 색 변경
    public void SetTileColor(Color color) {
        this.bgTile.transform.Find("InnerBg").gameObject.GetComponent<tk2dSprite>().color = color;
    }
    
    // 타일 초기화
    public override void ResetBoardTile() {
        // Returns every sum-area background to the default colour, hides the inner background and
        // the answer, and drops the OnChangedSum subscription added by InitEditorTile.
        base.ResetBoardTile();
        this.sumUp.transform.Find("Bg").gameObject.GetComponent<tk2dSprite>().color = this.GetSumBgColor(SUM_BG_TYPE.DEFAULT);
        this.sumUpRight.transform.Find("Bg").gameObject.GetComponent<tk2dSprite>().color = this.GetSumBgColor(SUM_BG_TYPE.DEFAULT);
        this.sumDownRight.transform.Find("Bg").gameObject.GetComponent<tk2dSprite>().color = this.GetSumBgColor(SUM_BG_TYPE.DEFAULT);
        this.sumDown.transform.Find("Bg").gameObject.GetComponent<tk2dSprite>().color = this.GetSumBgColor(SUM_BG_TYPE.DEFAULT);
        this.sumDownLeft.transform.Find("Bg").gameObject.GetComponent<tk2dSprite>().color = this.GetSumBgColor(SUM_BG_TYPE.DEFAULT);
        this.sumUpLeft.transform.Find("Bg").gameObject.GetComponent<tk2dSprite>().color = this.GetSumBgColor(SUM_BG_TYPE.DEFAULT);
        this.bgTile.transform.Find("InnerBg").gameObject.SetActive(false);
        this.Answer = 0;
        EditorSceneHandler.OnChangedSum -= OnChangedSumTile;
    }
    
    // 합 체크 
    private void OnChangedSumTile() {
        
        // Runs on every OnChangedSum raise; only directions with listed tiles are checked, the
        // rest keep whatever colour they already have.
        if (this.upDirLists.Count > 0) {
            this.CheckSums(this.upDirLists, this.SumUpNumber, this.sumUp);
        }
        if (this.upRightDirLists.Count > 0) {
            this.CheckSums(this.upRightDirLists, this.SumUpRightNumber, this.sumUpRight);
        }
        if (this.downRightDirLists.Count > 0) {
            this.CheckSums(this.downRightDirLists, this.SumDownRightNumber, this.sumDownRight);
        }
        if (this.downDirLists.Count > 0) {
            this.CheckSums(this.downDirLists, this.SumDownNumber, this.sumDown);
        }
        if (this.downLeftDirLists.Count > 0) {
            this.CheckSums(this.downLeftDirLists, this.SumDownLeftNumber, this.sumDownLeft);
        }
        if (this.upLeftDirLists.Count > 0) {
            this.CheckSums(this.upLeftDirLists, this.SumUpLeftNumber, this.sumUpLeft);
        }
    }
    
    /// <summary>
    /// A fixed dice number takes priority over the entered answer. If any tile in the line has
    /// neither, the area goes back to the default colour.
    /// </summary>
    private void CheckSums(List<EditorTile> list, int sumNumber, GameObject sumDir) {
        // Example: target 7 with one tile fixed at 3 and another answered 4 gives total 7 and
        // SUCCESS; if the second tile had answer 0 and no fixed number the loop stops early and
        // the area returns to DEFAULT. A complete line with the wrong total also gets DEFAULT.
        bool allSumChecked = true;
        int total = 0;
        for (int i = 0; i < list.Count; i++) {
            Debug.Log("dir name : " + sumDir.name + ", sum value : " + sumNumber + ", pt : " + list[i].PT);
            if (list[i].fixedDiceNumber == 0 && list[i].answer == 0) {
                allSumChecked = false;
                break;
            }
            if (list[i].fixedDiceNumber != 0) {
                total += list[i].fixedDiceNumber;
            } else {
                total += list[i].answer;
            }
        }
        if (allSumChecked && total == sumNumber) {
            this.SetSumArea(sumDir, SUM_BG_TYPE.SUCCESS);
        } else {
            this.SetSumArea(sumDir, SUM_BG_TYPE.DEFAULT);
        }
    }
    
    private void SetSumArea(GameObject sumDir, SUM_BG_TYPE type) {
        sumDir.transform.Find("Bg").gameObject.GetComponent<tk2dSprite>().color = GetSumBgColor(type);
    }
    
    /// <summary>
    /// Both colours share the same alpha, so only the hue tells an active tile from an inactive
    /// one.
    /// </summary>
    public Color GetTileActiveColor(bool isActive) {
        if (isActive) {
            return new Color(0f, 0.7294118f, 0.18431373f, 0.39215687f);
        }
        return new Color(1f, 1f, 1f, 0.39215687f);
    }
    #region Check Sum Value
    // 기존 타일 좌측 정보 기준으로 합 체크
    public void CheckSumValue() {

        // Same direction walk as the live check, but called directly; an unfinished line is marked
        // FAIL rather than left at the default colour.
        if (this.upDirLists.Count > 0) {
            this.CheckSumDirValue(this.upDirLists, this.SumUpNumber, this.sumUp);
        }
        if (this.upRightDirLists.Count > 0) {
            this.CheckSumDirValue(this.upRightDirLists, this.SumUpRightNumber, this.sumUpRight);
        }
        if (this.downRightDirLists.Count > 0) {
            this.CheckSumDirValue(this.downRightDirLists, this.SumDownRightNumber, this.sumDownRight);
        }
        if (this.downDirLists.Count > 0) {
            this.CheckSumDirValue(this.downDirLists, this.SumDownNumber, this.sumDown);
        }
        if (this.downLeftDirLists.Count > 0) {
            this.CheckSumDirValue(this.downLeftDirLists, this.SumDownLeftNumber, this.sumDownLeft);
        }
        if (this.upLeftDirLists.Count > 0) {
            this.CheckSumDirValue(this.upLeftDirLists, this.SumUpLeftNumber, this.sumUpLeft);
        }
    }
    // 기존 타일 합 체크
    private void CheckSumDirValue(List<EditorTile> list, int sumNumber, GameObject sumDir) {
        // Unlike CheckSums, both an unfinished line and a complete line with the wrong total end
        // as FAIL; only a complete line whose fixed numbers and answers add up to the target
        // becomes SUCCESS.
        bool allSumChecked = true;
        int total = 0;
        for (int i = 0; i < list.Count; i++) {
            Debug.Log("dir name : " + sumDir.name + ", sum value : " + sumNumber + ", pt : " + list[i].PT);
            if (list[i].fixedDiceNumber == 0 && list[i].answer == 0) {
                allSumChecked = false;
                break;
            }
            if (list[i].fixedDiceNumber != 0) {
                total += list[i].fixedDiceNumber;
            } else {
                total += list[i].answer;
            }
        }

        if (!allSumChecked) {
            this.SetSumArea(sumDir, SUM_BG_TYPE.FAIL);
        } else {
            if (total == sumNumber) {
                this.SetSumArea(sumDir, SUM_BG_TYPE.SUCCESS);
            } else {
                this.SetSumArea(sumDir, SUM_BG_TYPE.FAIL);
            }
        }
    }
    #endregion
}
