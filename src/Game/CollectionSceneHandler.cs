/*
 * Runs the paged collection screen, placing pooled CollectionItem slots in a two-column, three-row
 * grid. On entry it counts the slots and pages, builds the current page, writes the page label and
 * opens the common overlay. Next and previous clear the page's items and rebuild them for the new
 * page. Leaving returns the items to the pool and resets the counters, so the next visit starts on
 * the first page.
 */
using Data;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CollectionSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public GameObject contents;
    public TextMeshPro pageText;

    /// <summary>
    /// Six matches the 2 × 3 grid laid out in MakeCollectionItems.
    /// </summary>
    const int itemCountPerPage = 6;

    int totalPage;
    int currentPage;
    int totalItemCount;

    /// <summary>
    /// Holds only the current page's items, so they can be handed back to the pool.
    /// </summary>
    private List<CollectionItem> collectionItems = new List<CollectionItem>();

    void Start()
    {
    }

    void Update()
    {
    }


    #region IGameScene
    public void OnEnterScene(object obj)
    {
        if (!BMSoundHelper.IsPlaying("main_bgm"))
            BMSoundHelper.PlayBGM("main_bgm", 0, true, true);

        BMSoundHelper.Play("pop_up", false, 1f);

        // The count is one more than the number of packs, which leaves one extra "coming soon"
        // slot. With 6 packs this gives 7 items and 2 pages; with 5 packs, 6 items and 1 page.
        totalItemCount = DataContainer<Data.Root>.Data.packages.Length + 1;
        // This is a ceiling division. For example, 7 items gives (7 + 5) / 6 = 2 pages.
        totalPage = (totalItemCount + itemCountPerPage - 1) / itemCountPerPage;

        // This must follow the count above, because the loop bound is totalItemCount.
        MakeCollectionItems();
        SetPageText();
        Scene.ShowOverlay("CommonOverlay", CommonOverlayHandler.OVERLAY_TYPE.COLLECTION);
    }

    public void OnLeaveScene()
    {
        BMSoundHelper.Play("pop_down", false, 1f);

        ClearCollectionItems();

        totalPage = 0;
        currentPage = 0;
        totalItemCount = 0;

        Scene.CloseOverlay("CommonOverlay");
    }

    public void DoDataExchange()
    {
    }

    #endregion

    private void MakeCollectionItems()
    {
        Data.Package[] packages = DataContainer<Data.Root>.Data.packages;

        float initX = -2.08f;
        float initY = 3.89f;

        float marginX = 4.19f;
        float marginY = 3.79f;

        // Slot i sits in column i % 2 and row i / 2 % 3. For example, i = 3 lands at x = 2.11, y =
        // 0.10, and i = 6 wraps back to the top-left.
        int index = currentPage * itemCountPerPage;
        for (int i = index; i < totalItemCount; i++)
        {
            CollectionItem item = BMPool.GetItem<CollectionItem>("CollectionItem", contents.transform);
            int row = 0;
            if (i != 0)
                row = i / 2 % 3;
            item.transform.localPosition = new Vector3(initX + i % 2 * marginX, initY - row * marginY, -0.1f);

            if (i < packages.Length)
            {
                item.InitCollectionItem(packages[i]);
            }
            else
            {
                item.InitCollectionItem(null);
            }

            collectionItems.Add(item);

            // This stops after the page's last slot. On page 0, i = 5 gives 6 / 6 = 1 > 0. On page
            // 1 with 7 items, the loop bound ends it after i = 6.
            if (i != 0 && (i + 1) / itemCountPerPage > currentPage)
                break;
        }
    }

    private void ClearCollectionItems()
    {
        for (int i = 0; i < collectionItems.Count; i++)
        {
            BMPool.Abandon(collectionItems[i].gameObject);
        }

        collectionItems.Clear();
    }


    private void OnClickNext()
    {
        BMSoundHelper.Play("page", false, 1f);

        // The sound plays even at the last page. The guard keeps currentPage below totalPage.
        if (currentPage >= totalPage - 1)
            return;

        currentPage++;

        // Clearing first keeps the previous page's items out of the list and returns them to the
        // pool.
        ClearCollectionItems();
        MakeCollectionItems();
        SetPageText();
    }

    private void OnClickPrev()
    {
        BMSoundHelper.Play("page", false, 1f);

        if (currentPage <= 0)
            return;

        currentPage--;

        ClearCollectionItems();
        MakeCollectionItems();
        SetPageText();
    }

    private void SetPageText()
    {
        // The label is 1-based: page index 1 of 2 shows "2/2".
        pageText.text = string.Format("{0}/{1}", currentPage + 1, totalPage);
    }

    void OnEscape()
    {
        Scene.Back(null);
    }
}
