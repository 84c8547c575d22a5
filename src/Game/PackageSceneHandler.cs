/*
 * Package-select scene that lists pooled PackageItem cards top to bottom, unlocks packages from
 * their records, and plays the collection reveal and next-pack unlock after a package is finished.
 * OnEnterScene builds the cards before ShowCollectPopup runs, so a just-cleared package is still
 * drawn with its silhouette and the next one locked when the popup opens; the popup's callback
 * then animates both. OnLeaveScene returns every card to BMPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;

public class PackageSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {
    
    [SerializeField]
    Camera cam;
    
    [SerializeField]
    GameObject curtain;
    
    public tk2dUIScrollableArea scroll;
    public GameObject comingSoon;
    public GameObject contents;
    
    public bool isAnimate;
    
    private List<PackageItem> packageItems = new List<PackageItem>();
    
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
        MakePackageItems();
        Scene.ShowOverlay("CommonOverlay", CommonOverlayHandler.OVERLAY_TYPE.PACKAGE);
        ShowCollectPopup();
    }
    
    public void OnLeaveScene() {
        for (int i = 0; i < this.packageItems.Count; i++) {
            BMPool.Abandon(this.packageItems[i].gameObject);
        }
        this.packageItems.Clear();
        Scene.CloseOverlay("CommonOverlay");
    }
    #endregion
    
    public void DoDataExchange() {
    }
    
    #region Handle Package

    private void MakePackageItems() {
        Data.Package[] packages = DataContainer<Data.Root>.Data.packages;
        
        float startY = 5.98f;
        float lineY = 4.58f;
        float offset = 2f;

        for (int i = 0; i < packages.Length; i++) {
            // The first package is always opened. A later one opens only when the one before it is
            // cleared and its collection animation is recorded as shown, so a just-cleared package
            // does not unlock its successor until the reveal has been triggered.
            if (!packages[0].record.Opened) {
                packages[0].record.Opened = true;
                packages[0].SaveContext();
            }
            int n = i + 1;
            if (n < packages.Length) {
                if (packages[i].record.Cleared) {
                    if (!packages[n].record.Opened && packages[i].record.ShownCollectAnimation) {
                        packages[n].record.Opened = true;
                        packages[n].SaveContext();
                    }
                }
            }
            PackageItem item = BMPool.GetItem<PackageItem>("PackageItem", this.contents.transform);
            // Cards stack down by 4.58 from y 5.98, e.g. the third card (i = 2) sits at y -3.18.
            item.transform.localPosition = new Vector3(0f, startY - (i * lineY), 0);
            item.InitPackage(packages[i]);
            this.packageItems.Add(item);
        }

        if (this.packageItems.Count > 0) {
            Vector3 pos = this.packageItems[this.packageItems.Count - 1].transform.localPosition;
            // The coming-soon card goes one slot below the last pack, using the same lineY spacing
            // as the packs.
            pos.y -= lineY;
            this.comingSoon.transform.localPosition = pos;
        }
        
        // The extra slot is for the coming-soon card, e.g. 6 packages give 4.58 * 7 + 2 = 34.06.
        this.scroll.ContentLength = (lineY * (this.packageItems.Count + 1)) + offset;
    }
    
    private void ShowCollectPopup() {
        if (DataContainer<Data.Root>.Data.currentPackage == null) {
            return;
        }
        
        if (DataContainer<Data.Root>.Data.currentPackage.record.Cleared && !DataContainer<Data.Root>.Data.currentPackage.record.ShownCollectAnimation) {
            // The flag is saved before the popup opens, so the popup appears only once per cleared
            // package, and the next build of the list opens the following package even if the
            // animation never runs.
            DataContainer<Data.Root>.Data.currentPackage.record.ShownCollectAnimation = true;
            DataContainer<Data.Root>.Data.currentPackage.SaveContext();
            Scene.ShowPopup("CollectionGetPopup", null, ShowCollectAnimation);
        }
    }
    
    private void ShowCollectAnimation(object obj) {
        StartCoroutine(CoShowCollectAnimation());
    }
    
    private IEnumerator CoShowCollectAnimation() {
        yield return new WaitForSeconds(0.4f);
        for (int j = 0; j < this.packageItems.Count; j++) {
            // Cards are matched by their displayed title, which is empty on locked cards, so only
            // an opened card whose name equals the current package's plays the reveal; the card
            // after it is then unlocked.
            if (this.packageItems[j].titleText.text == DataContainer<Data.Root>.Data.currentPackage.name) {
                yield return StartCoroutine(this.packageItems[j].ShowCollectionItem());
                Scene.SendMessage<CommonOverlayHandler>("RefreshCollectionButton");
                if (j + 1 < this.packageItems.Count) {
                    yield return StartCoroutine(this.packageItems[j + 1].ShowUnlockPackage());
                }
            }
        }
    }    
    
    #endregion
    
    #region Handle Button

    // 뒤로가기(이스케이프키)
    private void OnEscape() {
        Scene.ChangeTo("MainScene");
    }
    #endregion
}
