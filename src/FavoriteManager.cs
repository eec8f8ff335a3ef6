/*
 * Shows the user's saved items in two paged lists that share one endpoint, goods fetched with type
 * 1 and shops with type 2, and lets the user switch tabs, open an entry or leave. Start sizes both
 * grids to the screen, hooks each scroll view's refresh and load-more events, slides the window in
 * and, after a one-second delay, requests page 1 of both lists. Each reply either shows the empty
 * tip, marks the list as finished, or starts a coroutine that builds one row per frame. The click
 * handlers and the loaders share the page counters and the tab flag. Opening a row stores its id,
 * read from the row's name, in Helper and loads another scene additively, while the
 * activeSceneChanged hook hides or shows this scene's root as focus moves away and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FavoriteManager : MonoBehaviour
{
    public GameObject _root;
    public LoadingManager _loading;
    public GameObject _mainWindow;

    public GridLayoutGroup _goodsGroup;
    public GridLayoutGroup _shopGroup;
    public ScrollRectRef _goodsScrollRectRef;
    public ScrollRectRef _shopScrollRectRef;

    public GameObject _goodsItemPrefab;
    public GameObject _shopItemPrefab;

    public GameObject _goodsEmptyTip;
    public GameObject _shopEmptyTip;
    public RectTransform _goodsContent;
    public RectTransform _shopContent;

    public Text _goodsTitle;
    public Text _shopTitle;
    public GameObject _redLine;
    public GameObject _mainArea;

    /// <summary>
    /// Tells which tab is in view. The title handlers return early when it already matches, and
    /// CloseClicked reads it to decide whether the list area must slide out as well.
    /// </summary>
    private bool _isShowGoods = true;
    private float screenWidth;
    private float screenHeight;

    

    /// <summary>
    /// Page numbers sent with each request start at 1. A refresh resets the counter to 1, and a
    /// load-more adds one before fetching.
    /// </summary>
    private int _goodsPage = 1;
    private int _shopPage = 1;

    void Start()
    {
        // Subscribed before this scene is made active, so the switch on the next line already
        // reaches OnSceneActived and shows the root. OnDisable removes the handler.
        SceneManager.activeSceneChanged += OnSceneActived;
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("FavoriteScene"));
        GameObject.Find("/root/Canvas/Background").GetComponent<Image>().sprite = Helper.g_favoriteScreen;
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        // Screens with a height/width ratio below 1.4 get two columns. Example: 1080x1920 gives
        // 1.78, so one column of 1040 by 1920*0.9*0.125 = 216. A 1536x2048 screen gives 1.33, so
        // two columns of 728 by 230.4.
        if (screenHeight / screenWidth < 1.4)
        {
            _goodsGroup.constraintCount = 2;
            _goodsGroup.cellSize = new Vector2(screenWidth * 0.5f - 40, screenHeight * 0.9f * 0.125f);
            _shopGroup.constraintCount = 2;
            _shopGroup.cellSize = new Vector2(screenWidth * 0.5f - 40, screenHeight * 0.9f * 0.125f);
        }
        else
        {
            _goodsGroup.constraintCount = 1;
            _goodsGroup.cellSize = new Vector2(screenWidth - 40, screenHeight * 0.9f * 0.125f);
            _shopGroup.constraintCount = 1;
            _shopGroup.cellSize = new Vector2(screenWidth - 40, screenHeight * 0.9f * 0.125f);
        }
        _goodsScrollRectRef.OnRefreshData += OnRefreshGoodsData;
        _goodsScrollRectRef.OnReloadData += OnReloadGoodsData;
        _shopScrollRectRef.OnRefreshData += OnRefreshShopData;
        _shopScrollRectRef.OnReloadData += OnReloadShopData;
        // Slides the window to the screen centre over one second. CloseClicked later sends it to
        // 1.5 widths, past the right edge.
        Vector3 position = new Vector3(screenWidth / 2, screenHeight / 2, 0);
        iTween.MoveTo(_mainWindow, position, 1.0f);
        _loading.ShowLoading();
        StartCoroutine(DelayLoadData());
        
    }

    /// <summary>
    /// Waits one second, the same length as the slide-in, before fetching page 1 of both lists.
    /// Each loader shows the loading overlay again on its own.
    /// </summary>
    IEnumerator DelayLoadData()
    {
        yield return new WaitForSeconds(1f);
        LoadGoodsData(_goodsPage);
        LoadShopData(_shopPage);
    }

    private void OnRefreshGoodsData()
    {
        _goodsPage = 1;
        _goodsScrollRectRef.HaveNoMoreData = false;
        // The loop starts at index 1, so child 0 of the content stays, and the rows built by
        // LoadGoodsItems are removed before page 1 is fetched again. Destroy only takes effect at
        // the end of the frame, so childCount does not shrink inside the loop.
        for (int i = 1; i < _goodsContent.transform.childCount; i++)
        {
            Destroy(_goodsContent.transform.GetChild(i).gameObject);
        }
        LoadGoodsData(_goodsPage);
    }

    /// <summary>
    /// Raised by the scroll view when it wants more rows. The new page's rows are appended after
    /// the ones already shown.
    /// </summary>
    private void OnReloadGoodsData()
    {
        _goodsPage++;
        LoadGoodsData(_goodsPage);
    }

    private void LoadGoodsData(int page)
    {
        _loading.ShowLoading();
        SignWWWForm form = new SignWWWForm();
        form.AddField("userId", UserCenter.UserId);
        form.AddField("type", "1");
        form.AddField("page", page);
        StartCoroutine(WebRequest.ApiPost("User/getUserCollect.php", form, data =>
        {
            _loading.HideLoading();
            // A successful reply with an empty list means there are no favourites when page is 1.
            // On a later page it means the end has been reached, which tells the scroll view to
            // stop asking for more.
            if (data["success"].b)
            {
                if (data["data"].list.Count == 0)
                {
                    if (page == 1)
                    {
                        _goodsEmptyTip.SetActive(true);
                        
                    }
                    else
                    {
                        _goodsScrollRectRef.HaveNoMoreData = true;
                    }
                }
                else
                {
                    _goodsEmptyTip.SetActive(false);
                    StartCoroutine(LoadGoodsItems(data["data"]));
                }

            }
            else
            {
                // Code -204 clears the stored login state and shows a message asking the user to
                // log in again. Any other failure shows the server's msg text.
                if (data["code"].f == -204)
                {
                    UserCenter.IsLogined = false;
                    UserCenter.UserPassword = "";
                    UserCenter.UserToken = "";
                    Helper.ShowMessageBox("此账号已在其它设备登录\n请重新登录");
                }
                else
                {
                    Helper.ShowMessageBox(data["msg"].str);
                }
            }
        }, error =>
        {
            // A transport failure hides the overlay and shows a generic network message. The list
            // is left as it was.
            _loading.HideLoading();
            Helper.ShowMessageBox("网络不给力，请稍后再试。");
        }));
    }
    
    /// <summary>
    /// Adds one row per frame for the returned page, keeping the overlay up until the last row
    /// exists. Each row's GameObject name is set to product_id, which goodsClicked later parses as
    /// an int.
    /// </summary>
    IEnumerator LoadGoodsItems(JSONObject data)
    {
        _loading.ShowLoading();
        for (int i = 0; i < data.list.Count; i++)
        {
            var item = data[i];
            GameObject goodsItem = Object.Instantiate(_goodsItemPrefab);
            goodsItem.SetActive(true);
            goodsItem.transform.SetParent(_goodsContent.transform);
            goodsItem.transform.Find("Title").GetComponent<Text>().text = item["product_name"].str;
            goodsItem.transform.Find("Time").GetComponent<Text>().text = item["create_time"].str;
            // A fixed style query is appended to the image URL before SDWebImage fetches it.
            goodsItem.transform.Find("Image").GetComponent<SDWebImage>().imageURL = item["product_src"].str + "?x-oss-process=style/list_img";
            goodsItem.name = item["product_id"].str;
            yield return null;
        }
        _loading.HideLoading();
    }

    /// <summary>
    /// Same reset as the goods list: child 0 stays, the other rows are destroyed, the end flag is
    /// cleared, and page 1 is fetched again.
    /// </summary>
    private void OnRefreshShopData()
    {
        _shopPage = 1;
        _shopScrollRectRef.HaveNoMoreData = false;
        for (int i = 1; i < _shopContent.transform.childCount; i++)
        {
            Destroy(_shopContent.transform.GetChild(i).gameObject);
        }
        LoadShopData(_shopPage);
    }

    private void OnReloadShopData()
    {
        _shopPage++;
        LoadShopData(_shopPage);
    }



    /// <summary>
    /// Mirrors LoadGoodsData with type 2 and the shop widgets. The empty, end-of-list, -204 and
    /// error cases behave the same way.
    /// </summary>
    private void LoadShopData(int page)
    {
        _loading.ShowLoading();
        SignWWWForm form = new SignWWWForm();
        form.AddField("userId", UserCenter.UserId);
        form.AddField("type", "2");
        form.AddField("page", page);
        StartCoroutine(WebRequest.ApiPost("User/getUserCollect.php", form, data =>
        {
            _loading.HideLoading();
            if (data["success"].b)
            {
                if (data["data"].list.Count == 0)
                {
                    if (page == 1)
                    {
                        _shopEmptyTip.SetActive(true);

                    }
                    else
                    {
                        _shopScrollRectRef.HaveNoMoreData = true;
                    }
                }
                else
                {
                    _shopEmptyTip.SetActive(false);
                    StartCoroutine(LoadShopItems(data["data"]));
                }

            }
            else
            {
                if (data["code"].f == -204)
                {
                    UserCenter.IsLogined = false;
                    UserCenter.UserPassword = "";
                    UserCenter.UserToken = "";
                    Helper.ShowMessageBox("此账号已在其它设备登录\n请重新登录");
                }
                else
                {
                    Helper.ShowMessageBox(data["msg"].str);
                }
                
            }
        }, error =>
        {
            _loading.HideLoading();
            Helper.ShowMessageBox("网络不给力，请稍后再试。");
        }));
    }

    /// <summary>
    /// Builds shop rows one per frame from the tu_ fields. The row name is tu_id, which shopClicked
    /// parses as the store id.
    /// </summary>
    IEnumerator LoadShopItems(JSONObject data)
    {
        _loading.ShowLoading();
        for (int i = 0; i < data.list.Count; i++)
        {
            var item = data[i];
            GameObject shopItem = Object.Instantiate(_shopItemPrefab);
            shopItem.SetActive(true);
            shopItem.transform.SetParent(_shopContent.transform);
            shopItem.transform.Find("Title").GetComponent<Text>().text = item["tu_name"].str;
            shopItem.transform.Find("Time").GetComponent<Text>().text = item["create_time"].str;
            shopItem.transform.Find("Image").GetComponent<SDWebImage>().imageURL = item["tu_src"].str + "?x-oss-process=style/list_img";
            shopItem.name = item["tu_id"].str;
            yield return null;
        }
        _loading.HideLoading();
    }

    /// <summary>
    /// When the shop tab is showing, the list area sits at minus half a width, so it is sent off to
    /// the right together with the window. After one second MainScene is loaded in single mode,
    /// replacing every loaded scene.
    /// </summary>
    public void CloseClicked()
    {
        Vector3 position;
        if (!_isShowGoods)
        {
            position = new Vector3(screenWidth * 1.5f, screenHeight * 0.425f, 0);
            iTween.MoveTo(_mainArea, position, 0.6f);
        }
        position = new Vector3(screenWidth * 1.5f, screenHeight / 2, 0);
        iTween.MoveTo(_mainWindow, position, 1.0f);
        StartCoroutine(WaitForHide(1));
    }

    IEnumerator WaitForHide(int sec)
    {
        yield return new WaitForSeconds(sec);
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// Greys the shop title, turns the goods title blue, moves the underline to a quarter width and
    /// brings the list area back to half a width, its Start-time centre.
    /// </summary>
    public void GoodsTitleClicked()
    {
        if (_isShowGoods)
        {
            return;
        }
        _shopTitle.color = new Color32(83, 83, 83, 230);
        _goodsTitle.color = Helper.BlueColor;
        Vector3 position = new Vector3(screenWidth * 0.25f, screenHeight * 0.85f, 0);
        iTween.MoveTo(_redLine, position, 0.6f);

        position = new Vector3(screenWidth * 0.5f, screenHeight * 0.425f, 0);
        iTween.MoveTo(_mainArea, position, 0.6f);
        _isShowGoods = true;
    }

    /// <summary>
    /// Moves the underline to three quarters of the width and shifts the list area one full width
    /// left, to minus half a width.
    /// </summary>
    public void ShopTitleClicked()
    {
        if (!_isShowGoods)
        {
            return;
        }
        _goodsTitle.color = new Color32(83, 83, 83, 230);
        _shopTitle.color = Helper.BlueColor;
        Vector3 position = new Vector3(screenWidth * 0.75f, screenHeight * 0.85f, 0);
        iTween.MoveTo(_redLine, position, 0.6f);

        position = new Vector3(-screenWidth * 0.5f, screenHeight * 0.425f, 0);
        iTween.MoveTo(_mainArea, position, 0.6f);
        _isShowGoods = false;
    }

    /// <summary>
    /// The row name holds the product id, and int.Parse throws if it is not numeric. Because
    /// GoodsScene is loaded additively, this scene stays loaded, and GoodsScene's close makes it
    /// active again.
    /// </summary>
    public void goodsClicked(GameObject obj)
    {
        Helper.g_productId = int.Parse(obj.name);
        Helper.g_productType = 1;
        SceneManager.LoadScene("GoodsScene", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Records that the store was opened from the favourites and saves a screenshot before
    /// StoreScene loads additively on top.
    /// </summary>
    public void shopClicked(GameObject obj) {
        Helper.g_storeFromType = ScreenShotType.Favorite;
        Helper.Instance.SaveScreenShot(ScreenShotType.Store);
        Helper.g_storeId = int.Parse(obj.name);
        SceneManager.LoadScene("StoreScene", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Becoming the active scene shows this scene's root, and losing that role hides it. Both
    /// branches also hide the loading object.
    /// </summary>
    private void OnSceneActived(Scene current, Scene next)
    {
        if (next.name == "FavoriteScene")
        {
            _loading.gameObject.SetActive(false);
            _root.SetActive(true);
        }

        if (current.name == "FavoriteScene")
        {
            _loading.gameObject.SetActive(false);
            _root.SetActive(false);
        }
    }

    /// <summary>
    /// Removes the handler from the static SceneManager event so it is not called on a destroyed
    /// component.
    /// </summary>
    void OnDisable()
    {
        SceneManager.activeSceneChanged -= OnSceneActived;
    }
    // Update is called once per frame
    void Update()
    {
        // Escape acts only while this scene is active and at most once per second. The timestamp
        // lives in Helper, so the throttle is shared with the other managers.
        if (Input.GetKeyDown(KeyCode.Escape) && SceneManager.GetActiveScene().name == "FavoriteScene" && Time.realtimeSinceStartup - Helper.LastPressKeyboardTime > 1)
        {
            Helper.LastPressKeyboardTime = Time.realtimeSinceStartup;
            CloseClicked();
        }
    }
}
