/*
 * Title scene: entering it starts the menu music, shows the overlay and queues the update,
 * daily-reward and special-offer popups when each applies, and the play button picks which package
 * and level to resume from saved progress. The special offer is queued at most once while
 * Director.isSpecialOfferShown stays set.
 */
using UnityEngine;
using PriveLio;
using TMPro;

public class MainSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {
    
    [SerializeField]
    Camera cam;
    
    [SerializeField]
    GameObject curtain;
    
    public TextMeshPro dataSelector;
    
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
        
        Scene.ShowOverlay("CommonOverlay", CommonOverlayHandler.OVERLAY_TYPE.MAIN);
        
        // 업데이트 팝업 체크
        if (UpdatePopupHandler.IsAvailableUpdatePopup()) {
            // Pending alarms are cleared before the update popup is queued.
            CSHAlarm.UnregisterAll();
            Scene.QueuePopup("UpdatePopup");
        }

        // The reward settings are assigned before IsRewardDay and GetRewardDay are asked, and the
        // popup is queued only for reward days 0 through 7.
        DailyReward.timeType = DailyReward.TIME_TYPE.DAY_1;
        DailyReward.isProgressive = true;
		if (DailyReward.IsRewardDay() && 
			DailyReward.GetRewardDay() > -1 && 
			DailyReward.GetRewardDay() < 8) 
		{
			Scene.QueuePopup("DailyRewardPopup");
		}		            
        
        if (!Director.isSpecialOfferShown && CommonOverlayHandler.IsAvailableSpecialOffer()) {
            Director.isSpecialOfferShown = true;
            Scene.QueuePopup("SpecialOfferPopup");
        }    
        
        // 테스트 기간 동안 시스템 팝업으로 데이터 타입 변경 기능 제거
        this.dataSelector.gameObject.SetActive(false);
    }
    
    public void OnLeaveScene() {
        Scene.CloseOverlay("CommonOverlay");       
    }
    #endregion
    
    public void DoDataExchange() {
    }
    
    #region Handle Button
    // 뒤로가기(이스케이프키)
    private void OnEscape() {
        // 정말 게임을 종료하시겠습니까?
        Scene.ShowPopup("QuitPopup", null);
    }    
    
    // 플레이
    private void OnClickPlay() {
        BMSoundHelper.Play("play_btn");
        
        int lastLevelIndex = 0;
        int lastPackageIndex = 0;
        // Progress comes from PlayerPrefs, where -1 for the level means nothing has been cleared
        // yet. The stored indices are used directly as array indices, so they must lie inside
        // packages and that package's levels.
        int lastClearedPackageIndex = PlayerPrefs.GetInt("LastClearedPackageIndex", 0);
        int lastClearedLevelIndex = PlayerPrefs.GetInt("LastClearedLevelIndex", -1);
        
        // 지난 팩의 마지막 레벨이면?
        if (lastClearedLevelIndex >= DataContainer<Data.Root>.Data.packages[lastClearedPackageIndex].levels.Length - 1) {
        
            // 전체 게임의 마지막 팩인가?
            if (lastClearedPackageIndex >= DataContainer<Data.Root>.Data.packages.Length - 1) {
                // After the last level of the last package the player stays on that level;
                // otherwise the next package starts at level 0, e.g. cleared level 19 of 20 in
                // package 0 leads to package 1, level 0.
                lastLevelIndex = lastClearedLevelIndex;
                lastPackageIndex = lastClearedPackageIndex;
            } else {
                lastLevelIndex = 0;
                lastPackageIndex = lastClearedPackageIndex + 1;
            }
        // 지난 팩의 중간 레벨이면?
        } else if (lastClearedLevelIndex > -1) {
            // A cleared middle level resumes at the one after it, e.g. cleared level 4 gives level
            // 5 of the same package.
            lastLevelIndex = lastClearedLevelIndex + 1;
            lastPackageIndex = lastClearedPackageIndex;
        // 첫 시작이면?
        } else {
            lastLevelIndex = 0;
            lastPackageIndex = 0;
        }
        
        DataContainer<Data.Root>.Data.currentPackage = DataContainer<Data.Root>.Data.packages[lastPackageIndex];
        DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.packages[lastPackageIndex].levels[lastLevelIndex];
        
        // 게임을 처음 플레이 하는 경우..(S3 업데이트 시 강제 튜토리얼 방지를 위해)
        if (!PlayerPrefs.HasKey("everPlayed")
            && Director.IsFirstInstalledVersion()) {
            // Only when everPlayed has never been saved and Director.IsFirstInstalledVersion holds
            // does the player go straight into play; otherwise the package list opens.
            Scene.ChangeTo("PlayScene");
        } else {
            Scene.ChangeTo("PackageScene");
        }
    }    
    
    // 데이터 선택(0.3.0버전에서만 사용)
    private void OnClickDataSelector(tk2dUIItem item) {
    }
    #endregion
}
