/*
 * Runs a level editor for a board of 7 columns by 9 rows of pooled EditorTile objects, laid out
 * with offset columns. Entering the scene subscribes mouse handlers on TileInputManager that paint
 * tiles active or inactive, set answers with the scroll wheel, or apply the equip chosen through
 * tk2d UI popups (fixed dice, mirror group, mystery group). GenerateBoardTiles rebuilds the board
 * from DataContainer<Root>.Data.currentLevel. Saving validates the board, turns its active tiles
 * into a Level, merges that Level into the in-memory levels list according to saveType, and writes
 * the list as JSON to the package's text file. Navigation, new, add, delete and swap all work on
 * the shared levels list and currentLevelIndex.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Data;
using JsonFx.Json;
using UnityEngine;

public class EditorSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    /// <summary>
    /// Raised after the scroll wheel changes a tile's answer; it is null-checked before each call.
    /// </summary>
    public static Action OnChangedSum = null;

    [SerializeField] private Camera cam;
    [SerializeField] private GameObject curtain;

    /// <summary>
    /// Raised with the tile's GameObject when a mouse press activates a tile in NONE or MYSTERY
    /// mode.
    /// </summary>
    public static Action<GameObject> OnSelectedTile;

    /// <summary>
    /// Parent of every pooled tile; SetBoardPositionAndScale shifts it so the grid is centred.
    /// </summary>
    public Transform boardRoot;

    /// <summary>
    /// Set in Start, so OnValidate only reassigns the index once the scene is running.
    /// </summary>
    private bool _loaded;
    /// <summary>
    /// Zero-based position in levels. It is also written into the saved level's index and key, and
    /// shown one-based in levelText.
    /// </summary>
    public int currentLevelIndex;
    public TextMesh levelText;
    /// <summary>
    /// Inspector-set positions of the two levels that SwitchLevel exchanges.
    /// </summary>
    public int switchLevelIndex1;
    public int switchLevelIndex2;
    /// <summary>
    /// Names the package text file and forms each level key.
    /// </summary>
    public string packageId;

    /// <summary>
    /// Kept in row-major order, so tiles[y * 7 + x] is the tile at (x, y); GetTile and
    /// SearchEditorTile rely on that.
    /// </summary>
    private List<EditorTile> tiles = new List<EditorTile>();
    /// <summary>
    /// Stays null until a load or the first save, and the new, add, delete and navigation methods
    /// return early while it is null.
    /// </summary>
    private List<Level> levels;
    private bool isMouseOver;
    /// <summary>
    /// Decides how the next save merges its level. It is set back to CURRENT after every save, load
    /// and index move.
    /// </summary>
    private SAVE_TYPE saveType = SAVE_TYPE.CURRENT;
    /// <summary>
    /// Selects what the press, drag and right-drag handlers do to a tile.
    /// </summary>
    private EQUIP_TYPE equipType = EQUIP_TYPE.NONE;
    /// <summary>
    /// Values picked in the equip popups, where 0 means none picked.
    /// </summary>
    private int fixedDiceNumber;
    private int mirrorGroupNumber;
    private int mysteryGroupNumber;
    /// <summary>
    /// Static, so the file numbering carries over between handler instances.
    /// </summary>
    private static int screenshot = 0;
    /// <summary>
    /// The equip popup that is open, which OnClickEquipBackground closes.
    /// </summary>
    private GameObject activeChildObject;

    public enum EQUIP_TYPE
    {
        NONE = 0,
        FIXED = 1,
        MIRROR = 2,
        MYSTERY = 3,
    }

    public enum SAVE_TYPE
    {
        CURRENT = 0,
        NEW = 1,
        ADD = 2,
    }

    /// <summary>
    /// Plain accessor with no clamping; NextLevel, PrevLevel and DeleteLevel keep the value inside
    /// levels themselves.
    /// </summary>
    public int CurrentLevelIndex
    {
        get
        {
            return currentLevelIndex;
        }
        set
        {        
            currentLevelIndex = value;           
        }
    }
    void Start ()
    {
        _loaded = true;
    }
    /// <summary>
    /// Unity calls this when inspector values change. After Start it passes the inspector value
    /// back through the setter, which only stores it.
    /// </summary>
    void OnValidate()
    {
        if (_loaded)
        {
            CurrentLevelIndex = currentLevelIndex;
        }
    }
    void Update()
    {

    }
    #region Public interface
    /// <summary>
    /// obj is ignored. OnLeaveScene must remove these same four handlers, or a re-entered scene
    /// receives each event twice.
    /// </summary>
    public void OnEnterScene(object obj)
    {
        TileInputManager.OnMouseDownEvent += OnDownMouseForTile;
        TileInputManager.OnMouseLeftOverEvent += OnOverLeftMouseForTile;
        TileInputManager.OnMouseRightOverEvent += OnOverRightMouseForTile;
        TileInputManager.OnMouseWheelEvent += OnScrollWheelMouseForTile;

        GenerateBoardTiles();
    }

    public void OnLeaveScene()
    {
        TileInputManager.OnMouseDownEvent -= OnDownMouseForTile;
        TileInputManager.OnMouseLeftOverEvent -= OnOverLeftMouseForTile;
        TileInputManager.OnMouseRightOverEvent -= OnOverRightMouseForTile;
        TileInputManager.OnMouseWheelEvent -= OnScrollWheelMouseForTile;
    }

    public void DoDataExchange()
    {

    }
    #endregion
    /// <summary>
    /// Rebuilds the whole board. Old tiles are reset and handed back to BMPool, then 63 fresh ones
    /// are drawn and filled from currentLevel's tileInfos.
    /// </summary>
    public void GenerateBoardTiles()
    {
        SetLevelText();

        if (tiles.Count > 0)
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].ResetBoardTile();
                BMPool.Abandon(tiles[i].gameObject);
            }
        }
        tiles.Clear();

        // index walks tileInfos in step with board order, so tileInfos must be sorted by ascending
        // Index, as SaveLevel writes them. With indices [3, 10], tile 3 takes entry 0 and tile 10
        // takes entry 1. An entry that is out of order is never matched, and it blocks every entry
        // after it.
        int index = 0;
        TileInfo[] tileInfos = null;

        if (DataContainer<Root>.Data.currentLevel != null)
        {
            tileInfos = DataContainer<Root>.Data.currentLevel.tileInfos;
        }

        // Rows 0 to 8 and columns 0 to 6 give 63 tiles with Index = y * 7 + x; for example (2, 3)
        // gets 23.
        for (int y = 0; y <= 8; y++)
        {
            for (int x = 0; x <= 6; x++)
            {
                EditorTile newTile = BMPool.GetItem<EditorTile>("EditorTile", boardRoot);
                Vector3 tilePos = CalcTilePosition(x, y);
                newTile.transform.localPosition = tilePos;
                newTile.PT = new Point(x, y);
                newTile.Index = y * 7 + x;
                tiles.Add(newTile);

                // In row 8 only the odd columns stay visible. Tiles at x = 0, 2, 4 and 6 are
                // deactivated, and these even columns are the ones CalcTilePosition raises by half
                // a row.
                if (y == 8)
                {
                    if (x % 2 == 0)
                    {
                        newTile.gameObject.SetActive(false);
                    }
                }

                // Tiles with no matching entry keep whatever state ResetBoardTile and the pool
                // left them in.
                if (tileInfos != null && index < tileInfos.Length)
                {
                    if (tileInfos[index].index == newTile.Index)
                    {
                        newTile.InitEditorTile(tileInfos[index].sumArea);
                        newTile.SetTileActive(tileInfos[index].isActive);
                        newTile.Answer = tileInfos[index].answer;
                        newTile.FixedDiceNumber = tileInfos[index].fixedDice;
                        newTile.SetMirrorTile(tileInfos[index].mirrorGroup, CommonFunc.GetMirrorName(tileInfos[index].mirrorGroup));

                        // Mystery group 0 means no group, so the colour follows the active state;
                        // otherwise the group colour is used.
                        if (tileInfos[index].mysteryGroup == 0)
                        {
                            newTile.SetTileColor(newTile.GetTileActiveColor(tileInfos[index].isActive));
                        }
                        else
                        {
                            newTile.SetTileColor(GetMysteryColor(tileInfos[index].mysteryGroup));
                            newTile.MysteryGroupNumber = tileInfos[index].mysteryGroup;
                        }
                        index++;
                    }
                }
            }
        }

        // This second pass runs only after every tile exists and holds its active and mystery
        // state, because UpdateSumList walks into neighbouring tiles through GetTile.
        if (tileInfos != null)
        {
            index = 0;
            for (int i = 0; i < tiles.Count; i++)
            {
                EditorTile tile = tiles[i];
                if (index < tileInfos.Length && tileInfos[index].index == tile.Index)
                {
                    UpdateSumList(tile);
                    index++;
                }
            }
        }

        SetBoardPositionAndScale();
    }
    /// <summary>
    /// Rebuilds only the directions whose sum number is positive. Each rebuilt list starts with
    /// this tile and runs outward. Lists for zero sums are left as they were.
    /// </summary>
    public void UpdateSumList(EditorTile editorTile)
    {
        if (editorTile.SumUpNumber > 0)
        {
            editorTile.upDirLists.Clear();
            SearchEditorTile(editorTile, Data.DIRECTION.UP, ref editorTile.upDirLists);
        }
        if (editorTile.SumUpRightNumber > 0)
        {
            editorTile.upRightDirLists.Clear();
            SearchEditorTile(editorTile, Data.DIRECTION.UP_RIGHT, ref editorTile.upRightDirLists);
        }
        if (editorTile.SumDownRightNumber > 0)
        {
            editorTile.downRightDirLists.Clear();
            SearchEditorTile(editorTile, Data.DIRECTION.DOWN_RIGHT, ref editorTile.downRightDirLists);
        }
        if (editorTile.SumDownNumber > 0)
        {
            editorTile.downDirLists.Clear();
            SearchEditorTile(editorTile, Data.DIRECTION.DOWN, ref editorTile.downDirLists);
        }
        if (editorTile.SumDownLeftNumber > 0)
        {
            editorTile.downLeftDirLists.Clear();
            SearchEditorTile(editorTile, Data.DIRECTION.DOWN_LEFT, ref editorTile.downLeftDirLists);
        }
        if (editorTile.SumUpLeftNumber > 0)
        {
            editorTile.upLeftDirLists.Clear();
            SearchEditorTile(editorTile, Data.DIRECTION.UP_LEFT, ref editorTile.upLeftDirLists);
        }
    }
    /// <summary>
    /// Recursive. It appends the current tile, steps one tile in dir, and stops when GetTile
    /// returns null: at the board edge, at an inactive tile, or at a tile whose mystery group
    /// differs from the current tile's. From (3, 2) going UP with (3, 1) and (3, 0) active in the
    /// same group, the list becomes [(3, 2), (3, 1), (3, 0)]. The depth is at most 9.
    /// </summary>
    public void SearchEditorTile(EditorTile editorTile, Data.DIRECTION dir, ref List<EditorTile> lists)
    {
        lists.Add(editorTile);
        EditorTile nextTile = null;
        switch (dir)
        {
            case Data.DIRECTION.DOWN:
                nextTile = GetTile(editorTile.PT.x, editorTile.PT.y + 1, editorTile.MysteryGroupNumber);
                break;
            case Data.DIRECTION.DOWN_LEFT:
                // Columns are offset, so the row of a diagonal neighbour depends on the parity of
                // x. From an even column the lower diagonal is one row down, from an odd column it
                // is the same row. Here DOWN_LEFT moves to x + 1, which matches the mirrored
                // placement used on this board.
                if (editorTile.PT.x % 2 == 0)
                {
                    nextTile = GetTile(editorTile.PT.x + 1, editorTile.PT.y + 1, editorTile.MysteryGroupNumber);
                }
                else
                {
                    nextTile = GetTile(editorTile.PT.x + 1, editorTile.PT.y, editorTile.MysteryGroupNumber);
                }
                break;
            // Mirror of DOWN_LEFT toward x - 1: one row down from an even column, the same row
            // from an odd column.
            case Data.DIRECTION.DOWN_RIGHT:
                if (editorTile.PT.x % 2 == 0)
                {
                    nextTile = GetTile(editorTile.PT.x - 1, editorTile.PT.y + 1, editorTile.MysteryGroupNumber);
                }
                else
                {
                    nextTile = GetTile(editorTile.PT.x - 1, editorTile.PT.y, editorTile.MysteryGroupNumber);
                }
                break;
            case Data.DIRECTION.UP:
                nextTile = GetTile(editorTile.PT.x, editorTile.PT.y - 1, editorTile.MysteryGroupNumber);
                break;
            // Toward x + 1: the same row from an even column, one row up from an odd column. From
            // (2, 4) this reaches (3, 4); from (3, 4) it reaches (4, 3).
            case Data.DIRECTION.UP_LEFT:
                if (editorTile.PT.x % 2 == 0)
                {
                    nextTile = GetTile(editorTile.PT.x + 1, editorTile.PT.y, editorTile.MysteryGroupNumber);
                }
                else
                {
                    nextTile = GetTile(editorTile.PT.x + 1, editorTile.PT.y - 1, editorTile.MysteryGroupNumber);
                }
                break;
            // Same row rule as UP_LEFT, but toward x - 1.
            case Data.DIRECTION.UP_RIGHT:
                if (editorTile.PT.x % 2 == 0)
                {
                    nextTile = GetTile(editorTile.PT.x - 1, editorTile.PT.y, editorTile.MysteryGroupNumber);
                }
                else
                {
                    nextTile = GetTile(editorTile.PT.x - 1, editorTile.PT.y - 1, editorTile.MysteryGroupNumber);
                }
                break;
        }
        if (nextTile == null)
        {
            return;
        }
        SearchEditorTile(nextTile, dir, ref lists);
    }
    /// <summary>
    /// Columns are 1.616 * 0.73 = 1.17968 apart and rows are 0.866 * 1.616 = 1.399456 apart, each
    /// plus a 0.02 gap per step. Even columns are raised by 0.699728, exactly half a row. For (1,
    /// 1) this gives x = 1.19968 and y = 1.419456; for (0, 0) it gives y = 0.699728.
    /// </summary>
    private Vector3 CalcTilePosition(int x, int y)
    {
        Vector3 pos = Vector3.zero;
        pos.x = x * 1.0f * 1.616f * 0.73f + x * 0.02f;
        if (x % 2 == 0)
        {
            pos.y = 0.699728f + y * 0.866f * 1.616f + y * 0.02f;
        }
        else
        {
            pos.y = y * 0.866f * 1.616f + y * 0.02f;
        }
        return pos;
    }
    /// <summary>
    /// isTutorial is ignored and no scale is set. The constants equal, to rounding, the x of column
    /// 6 (7.19808) and the y of an odd column in row 8 (11.355648), so subtracting half of each
    /// centres the tile grid on the parent.
    /// </summary>
    public void SetBoardPositionAndScale(bool isTutorial = false)
    {
        float boardWidth = 7.1980805f;
        float boardHeight = 11.355648f;
        boardRoot.localPosition = new Vector3(-(boardWidth / 2), -(boardHeight / 2), 0);
    }

    void OnDownMouseForTile(Tile t)
    {
        // In FIXED and MIRROR mode only the equip value changes; the active state is left as it
        // is.
        EditorTile editorTile = (EditorTile)t;
        if (editorTile != null)
        {
            if (equipType == EQUIP_TYPE.FIXED)
            {
                editorTile.FixedDiceNumber = fixedDiceNumber;
            }
            else if(equipType == EQUIP_TYPE.MIRROR)
            {
                editorTile.SetMirrorTile(mirrorGroupNumber, CommonFunc.GetMirrorName(mirrorGroupNumber));
            }
            else if(equipType == EQUIP_TYPE.MYSTERY)
            {
                editorTile.SetTileActive(true);
                editorTile.MysteryGroupNumber = mysteryGroupNumber;
                editorTile.SetTileColor(GetMysteryColor(mysteryGroupNumber));

                if(OnSelectedTile != null)
                {
                    OnSelectedTile(editorTile.gameObject);
                }
            }
            else
            {
                // NONE mode also clears the handler's chosen mystery group, so a later switch to
                // MYSTERY starts from group 0.
                editorTile.MysteryGroupNumber = 0;
                mysteryGroupNumber = 0;

                editorTile.SetTileActive(true);
                editorTile.SetTileColor(editorTile.GetTileActiveColor(true));

                if (OnSelectedTile != null)
                {
                    OnSelectedTile(editorTile.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Right-drag counterpart of a press. It clears the fixed dice or the mirror group, or it
    /// deactivates the tile and drops its mystery group.
    /// </summary>
    void OnOverRightMouseForTile(Tile t)
    {
        EditorTile editorTile = (EditorTile)t;
        if (editorTile != null)
        {
            if (equipType == EQUIP_TYPE.FIXED)
            {
                editorTile.FixedDiceNumber = 0;
            }
            else if (equipType == EQUIP_TYPE.MIRROR)
            {
                editorTile.SetMirrorTile(0, CommonFunc.GetMirrorName(0));
            }
            else if (equipType == EQUIP_TYPE.MYSTERY)
            {
                editorTile.SetTileActive(false);
                editorTile.MysteryGroupNumber = 0;

                editorTile.SetTileColor(editorTile.GetTileActiveColor(false));
            }
            else
            {
                editorTile.MysteryGroupNumber = 0;
                mysteryGroupNumber = 0;

                editorTile.SetTileActive(false);
                editorTile.SetTileColor(editorTile.GetTileActiveColor(false));
            }
        }
    }

    /// <summary>
    /// Left-drag paints only in NONE and MYSTERY mode. Fixed dice and mirrors are placed by a press
    /// alone.
    /// </summary>
    void OnOverLeftMouseForTile(Tile t)
    {
        EditorTile editorTile = (EditorTile)t;
        if (editorTile != null && equipType == EQUIP_TYPE.NONE)
        {
            editorTile.MysteryGroupNumber = 0;
            mysteryGroupNumber = 0;

            editorTile.SetTileActive(true);
            editorTile.SetTileColor(editorTile.GetTileActiveColor(true));
        }
        else if(editorTile != null && equipType == EQUIP_TYPE.MYSTERY)
        {
            editorTile.SetTileActive(true);
            editorTile.MysteryGroupNumber = mysteryGroupNumber;
            editorTile.SetTileColor(GetMysteryColor(mysteryGroupNumber));
        }
    }
    public void OnClickSave()
    {
        SaveToFile();
    }
    /// <summary>
    /// Returns false without writing when a mirror group has exactly one tile, or when an active
    /// non-fixed tile has no answer.
    /// </summary>
    public bool SaveToFile()
    {      
        if (!CheckMirrorGroup())
        {
            return false;
        }

        if (!CheckAnswer())
        {
            return false;
        }

        Level level = SaveLevel();

        // levels stays null until OnClickLoad fills it or the first save reads the package's text
        // (or creates it here when there is none). While it is null, New, Add, Delete, Next and Prev
        // do nothing.
        if (levels == null && File.Exists(GetPackageFilePath()))
        {
            levels = ReadPackageLevels();
        }
        if (levels == null)
        {
            levels = new List<Level>();
            levels.Add(level);
        }
        else
        {
            if (saveType == SAVE_TYPE.CURRENT && level.index < levels.Count)
            {
                // CURRENT overwrites the level at CurrentLevelIndex, ADD inserts there and shifts
                // later levels back, and NEW (or CURRENT past the last level) appends.
                // DataContainer.Load renumbers the shifted levels and their keys.
                levels[level.index] = level;
            }
            else if (saveType == SAVE_TYPE.ADD)
            {
                levels.Insert(level.index, level);
            }
            else
            {
                levels.Add(level);
            }
        }

        // The whole list is written each time, so in-memory deletes and swaps are saved along with
        // this level.
        string jsonStr = JsonWriter.Serialize(levels.ToArray());
        string filePath = GetPackageFilePath();
        File.WriteAllText(filePath, jsonStr);
        Debug.Log("EditorSceneHandler.OnClickSave : " + filePath);

        saveType = SAVE_TYPE.CURRENT;
        // After the reload, currentLevel points at the entry in the in-memory list at
        // CurrentLevelIndex.
        DataContainer<Root>.Load();
        DataContainer<Root>.Data.currentLevel = levels[CurrentLevelIndex];
        return true;
    }

    /// <summary>
    /// Only active tiles are stored, in board order, so tileInfos come out in ascending Index as
    /// GenerateBoardTiles expects. A tile with a fixed die is stored with answer 0, which
    /// CheckAnswer also allows.
    /// </summary>
    private Level SaveLevel()
    {
        Level level = new Level();

        List<TileInfo> tileInfos = new List<TileInfo>();
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].isActive)
            {
                TileInfo tileInfo = new TileInfo();
                tileInfo.index = tiles[i].Index;
                tileInfo.x = tiles[i].PT.X;
                tileInfo.y = tiles[i].PT.Y;

                SumArea sumArea = new SumArea();
                sumArea.up = tiles[i].SumUpNumber;
                sumArea.upRight = tiles[i].SumUpRightNumber;
                sumArea.downRight = tiles[i].SumDownRightNumber;
                sumArea.down = tiles[i].SumDownNumber;
                sumArea.downLeft = tiles[i].SumDownLeftNumber;
                sumArea.upLeft = tiles[i].SumUpLeftNumber;
                tileInfo.sumArea = sumArea;
                tileInfo.isActive = tiles[i].isActive;

                tileInfo.fixedDice = tiles[i].FixedDiceNumber;
                tileInfo.mirrorGroup = tiles[i].mirrorGroupNumber;

                if(tiles[i].FixedDiceNumber != 0)
                {
                    tileInfo.answer = 0;
                }
                else
                {
                    tileInfo.answer = tiles[i].Answer;
                }

                tileInfo.mysteryGroup = tiles[i].MysteryGroupNumber;
                tileInfos.Add(tileInfo);
            }
        }
        level.tileInfos = tileInfos.ToArray();
        level.index = CurrentLevelIndex;
        // For packageId "p1" at index 4 this gives "packages.p1.levels.4".
        level.key = string.Format("packages.{0}.levels.{1}", packageId, CurrentLevelIndex);
        return level;
    }
    /// <summary>
    /// The path is relative, so it resolves against the working directory. With an empty postfix it
    /// gives "Assets/Data/text/p1.txt"; with postfix "B" it gives "Assets/Data/text/B/p1.txt".
    /// </summary>
    private string GetPackageFilePath()
    {
        string baseFolder = "Assets/Data/text/";
        if (DataContainer<Root>.GetPostfix() != string.Empty)
        {
            baseFolder = string.Format("Assets/Data/text/{0}/", DataContainer<Root>.GetPostfix());
        }
        return string.Format("{0}{1}.txt", baseFolder, packageId);
    }
    private List<Level> ReadPackageLevels()
    {
        return new List<Level>(JsonReader.Deserialize<Level[]>(File.ReadAllText(GetPackageFilePath())));
    }
    /// <summary>
    /// Reads the package's levels from its text and shows the one at CurrentLevelIndex.
    /// </summary>
    public void OnClickLoad()
    {
        levels = ReadPackageLevels();
        LoadLevel();
    }
    /// <summary>
    /// levels must be loaded and CurrentLevelIndex must lie inside it, or the indexer throws.
    /// </summary>
    public void LoadLevel()
    {
        saveType = SAVE_TYPE.CURRENT;
        DataContainer<Root>.Data.currentLevel = levels[CurrentLevelIndex];
        GenerateBoardTiles();
    }
    /// <summary>
    /// After New, Add or Clear, currentLevel is null. It is first pinned to the level at the index,
    /// or to the last level when the index is past the end. The board is rebuilt only when the
    /// index actually advances.
    /// </summary>
    void NextLevel()
    {
        if(levels == null || levels.Count == 0)
        {
            return;
        }

        if(DataContainer<Root>.Data.currentLevel == null)
        {
            if(CurrentLevelIndex > levels.Count - 1)
            {
                DataContainer<Root>.Data.currentLevel = levels[levels.Count - 1];
            }
            else
            {
                DataContainer<Root>.Data.currentLevel = levels[CurrentLevelIndex];
            }
        }

        // With 3 levels, index 1 moves to 2, while index 2 or a past-the-end index 3 stays put.
        if (CurrentLevelIndex < levels.Count - 1)
        {
            DataContainer<Root>.Data.currentLevel = levels[++CurrentLevelIndex];
            saveType = SAVE_TYPE.CURRENT;
            GenerateBoardTiles();
        }

    }
    /// <summary>
    /// From a past-the-end index 3 with 3 levels, this steps back to levels[2]. At index 0 nothing
    /// moves.
    /// </summary>
    void PrevLevel()
    {
        if (levels == null || levels.Count == 0)
        {
            return;
        }

        if (DataContainer<Root>.Data.currentLevel == null)
        {
            if (CurrentLevelIndex > levels.Count - 1)
            {
                DataContainer<Root>.Data.currentLevel = levels[levels.Count - 1];
            }
            else
            {
                DataContainer<Root>.Data.currentLevel = levels[CurrentLevelIndex];
            }
        }

        if (CurrentLevelIndex > 0)
        {
            DataContainer<Root>.Data.currentLevel = levels[--CurrentLevelIndex];
            saveType = SAVE_TYPE.CURRENT;
            GenerateBoardTiles();
        }
    }

    void SetLevelText()
    {
        // The level number is one-based, so index 0 shows as level 1.
        levelText.text = string.Format("{0} Level - {1}, {2} Set", packageId,  CurrentLevelIndex + 1, DataContainer<Root>.GetPostfix());
    }

    /// <summary>
    /// Only the board and the chosen mirror and mystery groups are reset; levels, the index and
    /// saveType are kept, so the next save merges under the current saveType.
    /// </summary>
    void OnClickClear()
    {
        DataContainer<Root>.Data.currentLevel = null;

        mirrorGroupNumber = 0;
        mysteryGroupNumber = 0;

        GenerateBoardTiles();
    }

    void OnClickPlay()
    {
        // The scene changes only after a successful save, which has also set currentLevel.
        if (!SaveToFile())
        {
            return;
        }

        Scene.ChangeTo("PlayScene", null);
    }

    /// <summary>
    /// Only active tiles react. The answer cycles through 1 to 5: scrolling down turns 2 into 3 and
    /// 5 into 1, and scrolling up turns 2 into 1 and 1 into 5. An unset answer of 0 becomes 1 going
    /// down and 5 going up.
    /// </summary>
    void OnScrollWheelMouseForTile(Tile t)
    {
        EditorTile editorTile = (EditorTile)t;
        if(editorTile != null && editorTile.isActive)
        {
            isMouseOver = true;
            float v = Input.GetAxis("Mouse ScrollWheel");
            if (v == 0.0f)
            {
                return;
            }
            if (v < 0)
            {
                editorTile.Answer = Mathf.Min(editorTile.Answer + 1, 6);
                if (editorTile.Answer > 5)
                {
                    editorTile.Answer = 1;
                }
            }
            else
            {
                editorTile.Answer = Mathf.Max(0, editorTile.Answer - 1);
                if (editorTile.Answer <= 0)
                {
                    editorTile.Answer = 5;
                }
            }
            if (OnChangedSum != null)
            {             
                OnChangedSum();
            }
        }
        else
        {
            isMouseOver = false;
        }
    }

    /// <summary>
    /// Setting the index to levels.Count makes the next save append, since CURRENT is not used and
    /// the index is past the end.
    /// </summary>
    public void NewLevel()
    {
        if (levels == null)
        {
            return;
        }
        saveType = SAVE_TYPE.NEW;
        CurrentLevelIndex = levels.Count;

        DataContainer<Root>.Data.currentLevel = null;
        GenerateBoardTiles();
    }
    /// <summary>
    /// The index is kept, so the next save inserts at it. At index 2, the new level becomes 2 and
    /// the old level 2 moves to 3.
    /// </summary>
    public void AddLevel()
    {
        if(levels == null)
        {
            return;
        }
        saveType = SAVE_TYPE.ADD;

        DataContainer<Root>.Data.currentLevel = null;
        GenerateBoardTiles();
    }
    public void DeleteLevel()
    {
        if (levels == null)
        {
            return;
        }

        if(levels.Count == 0)
        {
            return;
        }

        // After a removal the index is clamped to the new last level. Deleting the only level
        // resets the index to 0 and clears the board. A new or added level not yet saved is only
        // dropped. The change is kept in memory until the next save.
        if (saveType == SAVE_TYPE.CURRENT)
        {
            levels.RemoveAt(CurrentLevelIndex);
        }
        saveType = SAVE_TYPE.CURRENT;
        // With 3 levels at index 2, deleting leaves 2 levels and clamps the index to 1.
        if (CurrentLevelIndex > levels.Count - 1)
        {
            CurrentLevelIndex = levels.Count - 1;
        }
        if (levels.Count == 0)
        {
            DataContainer<Root>.Data.currentLevel = null;
            CurrentLevelIndex = 0;
        }
        else
        {
            DataContainer<Root>.Data.currentLevel = levels[CurrentLevelIndex];
        }
        GenerateBoardTiles();
    }
    public void SaveNewPackage()
    {

    }

    /// <summary>
    /// The group button opens the popup and switches to FIXED. A choice button's last character is
    /// parsed as the number, so "Dice3" gives 3 and sprite "block_Fixing03". Only one digit is
    /// read, and a non-digit makes Convert.ToInt32 throw FormatException.
    /// </summary>
    void OnClickFixedDice(tk2dUIItem item)
    {
        if (item.name == "FixedDiceGroup")
        {
            if (!item.transform.Find("FixedDices").gameObject.activeSelf)
            {
                item.transform.Find("FixedDices").gameObject.SetActive(true);
                activeChildObject = item.transform.Find("FixedDices").gameObject;
                equipType = EQUIP_TYPE.FIXED;
            }
        }
        else
        {
            string value = item.name.Substring(item.name.Length - 1);
            fixedDiceNumber = Convert.ToInt32(value);
            item.transform.parent.gameObject.SetActive(false);
            item.transform.parent.parent.GetComponent<tk2dSprite>().spriteName = "block_Fixing0" + value;
        }
    }

    /// <summary>
    /// Same popup pattern as the fixed dice. The chosen digit becomes the mirror group, and the
    /// group button shows that group's mirror sprite.
    /// </summary>
    void OnClickMirrorTile(tk2dUIItem item)
    {
        if (item.name == "MirrorGroup")
        {
            if (!item.transform.Find("Mirrors").gameObject.activeSelf)
            {
                activeChildObject = item.transform.Find("Mirrors").gameObject;
                activeChildObject.SetActive(true);              
                equipType = EQUIP_TYPE.MIRROR;
            }
        }
        else
        {
            string value = item.name.Substring(item.name.Length - 1);
            this.mirrorGroupNumber = Convert.ToInt32(value);
            item.transform.parent.gameObject.SetActive(false);
            string spriteName = CommonFunc.GetMirrorName(mirrorGroupNumber);
            item.transform.parent.parent.GetComponent<tk2dSprite>().spriteName = spriteName;
        }
    }

    /// <summary>
    /// Same popup pattern. The chosen digit becomes the mystery group, and the group button is
    /// tinted with that group's colour.
    /// </summary>
    void OnClickMystery(tk2dUIItem item)
    {
        if (item.name == "MysteryGroup")
        {
            if (!item.transform.Find("Mystery").gameObject.activeSelf)
            {
                activeChildObject = item.transform.Find("Mystery").gameObject;
                activeChildObject.SetActive(true);
                equipType = EQUIP_TYPE.MYSTERY;
            }
        }
        else
        {
            string value = item.name.Substring(item.name.Length - 1);
            this.mysteryGroupNumber = Convert.ToInt32(value);
            item.transform.parent.gameObject.SetActive(false);
            Color c = GetMysteryColor(mysteryGroupNumber);
            item.transform.parent.parent.GetComponent<tk2dSprite>().color = c;
        }
    }

    /// <summary>
    /// Returns to plain painting and forgets every chosen value. Any open popup stays open.
    /// </summary>
    void OnClickCursor()
    {
        equipType = EQUIP_TYPE.NONE;

        mysteryGroupNumber = 0;
        mirrorGroupNumber = 0;
        fixedDiceNumber = 0;
    }

    /// <summary>
    /// Closes the open popup and refreshes its parent group button so it shows the current choice.
    /// </summary>
    void OnClickEquipBackground()
    {
        if (activeChildObject != null)
        {
            activeChildObject.SetActive(false);
            if (activeChildObject.transform.parent != null)
            {
                ChangeParentSprite(activeChildObject.transform.parent.gameObject);
            }
            activeChildObject = null;
        }
    }

    /// <summary>
    /// Picks the update by GameObject name; other names are ignored. A fixedDiceNumber of 0 gives
    /// "block_Fixing00".
    /// </summary>
    void ChangeParentSprite(GameObject obj)
    {
        if (obj.name == "FixedDiceGroup")
        {
            obj.GetComponent<tk2dSprite>().spriteName = "block_Fixing0" + fixedDiceNumber.ToString();
        }
        else if (obj.name == "MysteryGroup")
        {
            obj.GetComponent<tk2dSprite>().color = GetMysteryColor(mysteryGroupNumber);
        }
        else if (obj.name == "MirrorGroup")
        {
            obj.GetComponent<tk2dSprite>().spriteName = CommonFunc.GetMirrorName(mirrorGroupNumber);
        }
    }

    /// <summary>
    /// Groups 1, 2 and 3 each get their own colour. Every other number, 0 included, gets the fourth
    /// colour, so the white default is always replaced.
    /// </summary>
    Color GetMysteryColor(int number)
    {
        Color c = Color.white;

        if (number == 1)
        {
            c = new Color(216.0f / 255.0f, 84.0f / 255.0f, 83.0f / 255.0f, 1.0f);
        }
        else if (number == 2)
        {
            c = new Color(133.0f / 255.0f, 85.0f / 255.0f, 189.0f / 255.0f, 1.0f);
        }
        else if (number == 3)
        {
            c = new Color(101.0f / 255.0f, 165.0f / 255.0f, 200.0f / 255.0f, 1.0f);
        }
        else
        {
            c = new Color(252.0f / 255.0f, 122.0f / 255.0f, 60.0f / 255.0f, 1.0f);
        }
        return c;
    }

    /// <summary>
    /// A mirror group may be empty or hold two or more tiles, but never exactly one. Groups are
    /// assumed to run from 1 to 5, so any other non-zero number throws KeyNotFoundException.
    /// </summary>
    private bool CheckMirrorGroup()
    {
        Dictionary<int, int> checker = new Dictionary<int, int>();
        checker.Add(1, 0);
        checker.Add(2, 0);
        checker.Add(3, 0);
        checker.Add(4, 0);
        checker.Add(5, 0);

        for (int i = 0; i < tiles.Count; i++)
        {
            int mirrorGroup = tiles[i].mirrorGroupNumber;
            if (mirrorGroup != 0)
            {
                // Counts tiles per group. A group of 6 or more, or a negative group, has no key
                // and throws.
                checker[mirrorGroup]++;
            }
        }

        // A count of exactly one fails the check. For example, group 2 with a single tile returns
        // false, while 0 or 2 tiles pass.
        foreach (var check in checker)
        {
            if (check.Value == 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the tile only if it is on the board, active and in the given mystery group; this is
    /// what ends SearchEditorTile chains. The count check covers calls made before the board is
    /// built, when tiles is empty.
    /// </summary>
    public EditorTile GetTile(int x, int y, int mysteryGroup)
    {
        if (x < 0 || y < 0 || x > 6 || y > 8)
        {
            return null;
        }
        int index = y * 7 + x;

        if (index < tiles.Count)
        {
            if (tiles[index].isActive)
            {
                if (mysteryGroup == tiles[index].MysteryGroupNumber)
                {
                    return tiles[index];
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Writes into a ScreenShot folder beside Assets, skipping numbers that are already taken.
    /// CaptureScreenshot writes at the end of the frame, so File.Exists cannot see that file yet;
    /// the increment after the call keeps the next name distinct.
    /// </summary>
    void CaptureScreen()
    {
        if (!Directory.Exists(Application.dataPath + "/../ScreenShot"))
        {
            Directory.CreateDirectory(Application.dataPath + "/../ScreenShot");
        }

        string path = Application.dataPath + "/../ScreenShot/screenshot_" + screenshot.ToString() + ".png";
        while (File.Exists(path))
        {
            ++screenshot;
            path = Application.dataPath + "/../ScreenShot/screenshot_" + screenshot.ToString() + ".png";
        }

        Application.CaptureScreenshot(path);
        screenshot++;

        Debug.Log("ScreenShot Success!! " + path);
    }

    /// <summary>
    /// Every active tile without a fixed die needs a non-zero answer, which the scroll wheel keeps
    /// in 1 to 5.
    /// </summary>
    private bool CheckAnswer()
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].isActive
                && tiles[i].FixedDiceNumber == 0
                && tiles[i].Answer == 0)
            {
                return false;
            }
        }
        return true;
    }


    /// <summary>
    /// Loads every .txt level file in the top folder Assets/Data/text except Data.Root.txt,
    /// matching the extension case-insensitively. Subfolders are not read. It then compares each
    /// pair once and logs the matches.
    /// </summary>
    public void CheckDuplicationLevel()
    {
        string folderPath = Application.dataPath + "/Data/text/";
        DirectoryInfo directoryInfo = new DirectoryInfo(folderPath);

        List<Level> totalLevels = new List<Level>();
        foreach (FileInfo fileInfo in directoryInfo.GetFiles())
        {
            if (fileInfo.Extension.ToLower().CompareTo(".txt") == 0 && fileInfo.Name != "Data.Root.txt")
            {
                string fileName = fileInfo.FullName;
                Debug.Log("filename : " + fileName);
                if (string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                totalLevels.AddRange(new List<Level>(JsonReader.Deserialize<Level[]>(File.ReadAllText(fileName))));
            }
        }

        StringBuilder result = new StringBuilder();
        result.Append("같은 레벨 인덱스 : ");
        Debug.Log("check level count : " + totalLevels.Count);

        for (int i = 0; i < totalLevels.Count - 1; i++)
        {
            for (int j = i + 1; j < totalLevels.Count; j++)
            {
                // Two levels count as equal when they have the same tile count and the same tile
                // indices in the same order; sums and answers are not compared. Levels [3, 10] and
                // [3, 10] match, but [3, 10] and [3, 11] do not.
                if (totalLevels[i].tileInfos.Length == totalLevels[j].tileInfos.Length && CompareSameLevel(totalLevels[i].tileInfos, totalLevels[j].tileInfos))
                {
                    result.Append(string.Format("[{0}] - {1} and [{2}] - {3}, ",
                        totalLevels[i].key, totalLevels[i].index, totalLevels[j].key, totalLevels[j].index));
                }
            }
        }
        Debug.Log(result.ToString());
    }

    private bool CompareSameTileInfo(TileInfo tInfo1, TileInfo tInfo2)
    {
        return tInfo1.index == tInfo2.index;
    }
    /// <summary>
    /// The caller checks that the lengths are equal; if tInfo2 were shorter, the indexer would
    /// throw.
    /// </summary>
    private bool CompareSameLevel(TileInfo[] tInfo1, TileInfo[] tInfo2)
    {
        for (int i = 0; i < tInfo1.Length; i++)
        {
            if (!CompareSameTileInfo(tInfo1[i], tInfo2[i]))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// True only when all six directional sums match.
    /// </summary>
    private bool CompareSameSumArea(SumArea sa1, SumArea sa2)
    {
        bool b1 = CompareSameValue(sa1.up, sa2.up);
        bool b2 = CompareSameValue(sa1.upRight, sa2.upRight);
        bool b3 = CompareSameValue(sa1.downRight, sa2.downRight);
        bool b4 = CompareSameValue(sa1.down, sa2.down);
        bool b5 = CompareSameValue(sa1.downLeft, sa2.downLeft);
        bool b6 = CompareSameValue(sa1.upLeft, sa2.upLeft);
        return b1 && b2 && b3 && b4 && b5 && b6;
    }
    private bool CompareSameValue(int value1, int value2)
    {
        return value1 == value2;
    }

    /// <summary>
    /// levels must be loaded before this starts, or the coroutine throws on levels.Count.
    /// </summary>
    private void AutoCaptureScreenPerPackage()
    {
        StartCoroutine(CoCaptureScreen());
    }

    /// <summary>
    /// One frame is yielded after each capture so the screenshot is taken before the next level is
    /// drawn. NextLevel stops at the last level, which is captured again if the run began past the first.
    /// </summary>
    private IEnumerator CoCaptureScreen()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            CaptureScreen();
            yield return null;
            NextLevel();
        }
    }

    /// <summary>
    /// Each tile's direction lists are rebuilt from the current board before CheckSumValue runs on
    /// that tile.
    /// </summary>
    private void CheckAvailableSumValue()
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            UpdateSumList(tiles[i]);
            tiles[i].CheckSumValue();
        }
    }

    /// <summary>
    /// Swaps the levels at switchLevelIndex1 and switchLevelIndex2; their index and key follow their new places.
    /// </summary>
    public void SwitchLevel()
    {
        // If both indices are the same, the swap changes nothing. The swap lives in memory only
        // until the next save. LoadLevel then shows whichever level now sits at CurrentLevelIndex.
        Level level = levels[switchLevelIndex1];
        levels[switchLevelIndex1] = levels[switchLevelIndex2];
        levels[switchLevelIndex2] = level;
        foreach (int i in new int[] { switchLevelIndex1, switchLevelIndex2 })
        {
            levels[i].index = i;
            levels[i].key = string.Format("packages.{0}.levels.{1}", packageId, i);
        }
        LoadLevel();
    }
    private void ResetHint()
    {
    }

}
