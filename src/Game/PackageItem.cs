/*
 * Package card for the package list: InitPackage sets the pack art and either the title with star
 * count or a lock, and picks between the finished collection image and a silhouette from the
 * package's record flags. The two coroutines play the collection reveal and the unlock animation
 * for PackageSceneHandler, and ShowUnlockPackage re-runs InitPackage so the card redraws as
 * opened. Sprite names are built from the package id, with unknown ids falling back to the first
 * package's art.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;
using TMPro;
using Data;

public class PackageItem : BMRecycler {
    
    public tk2dSprite packImage;
    public tk2dSprite titleImage;
    public tk2dSprite collectionImage;
    public tk2dSprite silhouetteImage;
    public TextMeshPro titleText;
    public TextMeshPro starText;
    
    public GameObject title;
    public GameObject starInfo;
    
    public Animator collectionAnimator;
    public Animator lockAnimator;
    
    private Package package;
    
    public void InitPackage(Package pack) {
        
        Debugger.Assert(pack != null);
        
        // Cards are reused through BMPool, so the animator and collider that an earlier use may
        // have turned off are enabled again here, and the flare and glow children are hidden.
        this.collectionAnimator.enabled = true;
        
        this.gameObject.GetComponent<Collider>().enabled = true;
        
        this.package = pack;
        
        this.packImage.spriteName = GetPackImageName(pack.id);
        this.collectionImage.spriteName = GetCollectionImageName(pack.id);
        
        this.collectionAnimator.gameObject.transform.Find("PangFlare").gameObject.SetActive(false);
        this.collectionImage.gameObject.transform.Find("glow03").gameObject.SetActive(false);
        this.collectionImage.gameObject.transform.Find("glow04").gameObject.SetActive(false);
        
        if (pack.record.Opened) {
        
            this.lockAnimator.gameObject.SetActive(false);
            this.title.SetActive(true);
            this.starInfo.SetActive(true);
            
            this.titleText.text = pack.name;
            // Shows stars earned over level count, e.g. 12 stars in a 20-level pack reads 12/20.
            this.starText.text = string.Format("{0}/{1}", pack.StarCount, pack.levels.Length);
            
            // The finished image appears only once the collection animation is recorded as shown;
            // a cleared pack still waiting for it keeps the silhouette so ShowCollectionItem can
            // reveal it. The animator is turned off for the finished image.
            if (pack.record.Cleared && pack.record.ShownCollectAnimation) {
                this.collectionAnimator.enabled = false;
                this.silhouetteImage.gameObject.SetActive(false);
                this.collectionImage.gameObject.SetActive(true);
                // The package5 image is placed at y -0.143 instead of 0.153.
                if (pack.id == "package5") {
                    this.collectionImage.transform.localPosition = new Vector3(0f, -0.143f, -0.1f);
                } else {
                    this.collectionImage.transform.localPosition = new Vector3(0f, 0.153f, -0.1f);
                }
            } else {
                this.silhouetteImage.gameObject.SetActive(true);
                this.silhouetteImage.spriteName = GetCollectionImageName(pack.id);
                this.collectionImage.gameObject.SetActive(false);
                this.collectionAnimator.Play("idle");
            }

        } else {

            // Locked cards cannot be tapped unless the cheat profile is on.
            if (!PriveLio.Profile.IsEnableCheat) {
                this.gameObject.GetComponent<Collider>().enabled = false;
            }
            
            this.lockAnimator.gameObject.SetActive(true);
            this.lockAnimator.Play("idle");
            this.title.SetActive(false);
            this.titleText.text = string.Empty;
            this.starInfo.SetActive(false);
            this.silhouetteImage.gameObject.SetActive(true);
            this.silhouetteImage.spriteName = GetCollectionImageName(pack.id);
            this.collectionImage.gameObject.SetActive(false);
        }

        // Set on every card, whichever state shows the silhouette.
        if (pack.id == "package5") {
            this.silhouetteImage.transform.localPosition = new Vector3(0f, -0.143f, -0.1f);
        } else {
            this.silhouetteImage.transform.localPosition = new Vector3(0f, 0.153f, -0.1f);
        }
    }
    
    private string GetTitleImageName(string packageId) {
        string image = "title_ribbon_";
        switch (packageId) {
            case "package1" : {
                image += "orange";
            }
            break;
            case "package2" : {
                image += "blue";                
            }
            break;
            case "package3" : {
                image += "violet";
            }
            break;
            case "package4" : {
                image += "pink";                
            }
            break;
            default : {
                image += "orange";                
            }
            break;
        }
        
        return image;
    }
    
    private string GetPackImageName(string packageId) {
        // Appends the pack digit, e.g. package4 gives pack04; ids outside package1 to package6 get
        // pack01.
        string image = "pack0";
        switch (packageId) {
            case "package1" : {
                image += "1";
            }
            break;
            case "package2" : {
                image += "2";                
            }
            break;
            case "package3" : {
                image += "3";
            }
            break;
            case "package4" : {
                image += "4";                
            }
            break;
            case "package5" : {
                image += "5";                
            }
            break;
            case "package6" : {
                image += "6";
            }
            break;
            default : {
                image += "1";                
            }
            break;
        }
        
        return image;
    }
    
    private string GetCollectionImageName(string packageId) {
        
        // Every case stays below 10, so the fixed pack0 prefix gives names like pack03_cha for
        // package3; other ids fall back to 1.
        int colNum = 0;
        
        switch (packageId) {
            case "package1" : {
                colNum = 1;
            }
            break;
            case "package2" : {
                colNum = 2;
            }
            break;
            case "package3" : {
                colNum = 3;
            }
            break;
            case "package4" : {
                colNum = 4;
            }
            break;
            case "package5" : {
                colNum = 5;
            }
            break;
            case "package6" : {
                colNum = 6;
            }
            break;
            default : {
                colNum = 1;
            }
            break;
        }
        
        return string.Format("pack0{0}_cha", colNum);
    }
    
    // 팩 버튼 클릭 시
    private void OnClickPackage() {
        BMSoundHelper.Play("button");
        // The collider is turned off to stop repeated taps while the level scene loads.
        this.gameObject.GetComponent<Collider>().enabled = false;
        DataContainer<Data.Root>.Data.currentPackage = this.package;
        Scene.ChangeTo("LevelScene");
    }
    
    public IEnumerator ShowCollectionItem() {
        BMSoundHelper.Play("collection_show");
        this.collectionAnimator.Play("play");
        // Callers yield on this coroutine, so the one-second wait holds their next step until the
        // reveal has played.
        yield return new WaitForSeconds(1f);
    }
    
    public IEnumerator ShowUnlockPackage() {
        BMSoundHelper.Play("unlock");
        // The open flag is saved before the animation, so the package stays open even if the
        // coroutine stops early; InitPackage after the 0.7 s wait redraws the card as opened.
        this.package.record.Opened = true;
        this.package.SaveContext();
        this.lockAnimator.Play("play");
        yield return new WaitForSeconds(0.7f);
        InitPackage(this.package);
    }
}
