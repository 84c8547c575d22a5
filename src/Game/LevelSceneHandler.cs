/*
 * Level-select scene that lays out pooled LevelItem buttons for the current package's levels,
 * updates which levels are open, and scrolls toward the furthest open one. OnEnterScene builds the
 * grid and shows the shared overlay; OnLeaveScene returns every button to BMPool and clears
 * levelItems, so each visit starts from an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using PriveLio;
using TMPro;

public class LevelSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {
    
    [SerializeField]
    Camera cam;
    
    [SerializeField]
    GameObject curtain;
    
    public tk2dUIScrollableArea scroll; 
    public GameObject contents;
    public TextMeshPro packageName;
    
    private List<LevelItem> levelItems = new List<LevelItem>();
    
    // Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}
    #region Scene
    public void OnEnterScene(object obj) {
        if (!BMSoundHelper.IsPlaying("main_bgm")) {
            BMSoundHelper.PlayBGM("main_bgm", 0, true, true);            
        }
        this.packageName.text = DataContainer<Data.Root>.Data.currentPackage.name;
        MakeLevelItems();
        Scene.ShowOverlay("CommonOverlay", CommonOverlayHandler.OVERLAY_TYPE.LEVEL);
    }
    
    public void OnLeaveScene() {
        this.ClearItems();
        Scene.CloseOverlay("CommonOverlay");
    }
    #endregion
    
    public void DoDataExchange() {
    }

    #region Handle Level

    private void ClearItems() {
        for (int i = 0; i < this.levelItems.Count; i++) {
            BMPool.Abandon(this.levelItems[i].gameObject);
        }
        this.levelItems.Clear();
    }
    
    /// <summary>
    /// Levels go in a four-column grid: x = -3.74 + (i % 4) * 2.46 and y = 6.085 - (i / 4) * 2.4,
    /// so index 5 lands at column 1, row 1, about (-1.28, 3.685).
    /// </summary>
    private void MakeLevelItems() {
        Data.Level[] levels = DataContainer<Data.Root>.Data.currentPackage.levels;
        
        float startX = -3.74f;
        float startY = 6.085f;
        float lineX = 2.46f;
        float lineY = 2.4f;
        float offset = 3f;
        
        int lastOpenLevelIndex = 0;
        for (int i = 0; i < levels.Length; i++) {
            // The first level is always opened and saved, and a cleared level opens the next one
            // before that next item is set up, so a new unlock already shows in the same pass.
            if (!levels[0].record.Opened) {
                levels[0].record.Opened = true;
                levels[0].SaveContext();
            }
            int n = i + 1;
            if (n < levels.Length) {
                if (levels[i].record.Cleared) {
                    if (!levels[n].record.Opened) {
                        levels[n].record.Opened = true;
                        levels[n].SaveContext();
                    }
                }
            }
            LevelItem item = BMPool.GetItem<LevelItem>("LevelItem", this.contents.transform);
            int line = 0;
            if (i != 0) {
                line = i / 4;
            }
            item.transform.localPosition = new Vector3(startX + (i % 4 * lineX), startY - (line * lineY), 0);
            item.InitLevel(levels[i]);
            this.levelItems.Add(item);
            
            if (levels[i].record.Opened) {
                lastOpenLevelIndex = i;
            }
        }
        // Integer division counts full rows only, e.g. 30 levels give 7 rows and a length of 2.4 *
        // 7 + 3 = 19.8.
        this.scroll.ContentLength = (lineY * (this.levelItems.Count / 4)) + offset;
        
        if (lastOpenLevelIndex > 0) {
            // Rows 0 to 4 keep the list at the top; later rows scroll to (row - 3) / 11, e.g. last
            // open index 22 is row 5 and gives about 0.18.
            int line = lastOpenLevelIndex / 4;
            if (line > 4) {
                this.scroll.Value = (line - 3) / 11f;
            } else {
                this.scroll.Value = 0f;
            }
        } else {
            this.scroll.Value = 0f;            
        }
    }
    
    #endregion

    // 치트모드
    private void OnClickCheat() {
    }
    
    #region Handle Button

    // 뒤로가기(이스케이프키)
    private void OnEscape() {
        Scene.ChangeTo("PackageScene");
    }
    #endregion
}
