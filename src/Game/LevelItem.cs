/*
 * Level-select button that shows one level's opened, cleared or locked state and, when tapped,
 * stores that level as current and switches to the play scene.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using TMPro;

public class LevelItem : BMRecycler {
    
    public tk2dSprite bgImage;
    public TextMeshPro levelText;
    
    public GameObject lockIcon;
    public GameObject giftIcon;
    public GameObject clearedIcon;
    
    private Data.Level level;
    
    public void InitLevel(Data.Level lv) {
    
        Debugger.Assert(lv != null);
        
        // Instances come from BMPool and may have had the collider turned off by an earlier tap or
        // locked state, so it is switched back on before each setup.
        this.gameObject.GetComponent<Collider>().enabled = true;
        
        this.level = lv;
        
        if (this.level.record.Opened) {
            giftIcon.SetActive(false);
            lockIcon.SetActive(false);
            bgImage.spriteName = "level_on";
            if (this.level.record.Cleared) {
                this.clearedIcon.SetActive(true);
            } else {
                this.clearedIcon.SetActive(false);
            }
            this.levelText.gameObject.SetActive(true);
            // Shows the one-based number, e.g. index 0 displays 1.
            this.levelText.text = string.Format("{0}", this.level.index + 1);
        } else {

            if (!PriveLio.Profile.IsEnableCheat) {
                // Locked levels cannot be tapped unless the cheat profile is on; the gift icon
                // replaces the lock when CommonFunc.IsRewardLevel marks this slot of the current
                // package.
                this.gameObject.GetComponent<Collider>().enabled = false;
            }
            int packageIndex = DataContainer<Data.Root>.Data.GetPackageIndex(DataContainer<Data.Root>.Data.currentPackage);
            bool isRewardLevel = CommonFunc.IsRewardLevel(packageIndex, level.index);

            giftIcon.SetActive(isRewardLevel);
            lockIcon.SetActive(!isRewardLevel);

            this.clearedIcon.SetActive(false);
            bgImage.spriteName = "level_off";
            this.levelText.gameObject.SetActive(false);
        }
    }
    
    // 레벨 버튼 클릭 시
    private void OnClickLevel() {
        BMSoundHelper.Play("button");
        // Turning off the collider blocks repeated taps while the scene changes.
        this.gameObject.GetComponent<Collider>().enabled = false;
        DataContainer<Data.Root>.Data.currentLevel = this.level;
        Scene.ChangeTo("PlayScene");
    }
}
