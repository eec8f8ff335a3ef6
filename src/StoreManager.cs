/*
 * Drives a store screen. On Start it sizes a category menu, a navigation bar and a product grid to
 * the screen's aspect ratio, slides the main window in, and after one second requests the store's
 * categories. The category reply, kept in _jsonData, builds one menu row per category and selects
 * the first. Choosing a category either shows subcategory tiles or pages through products through
 * the scroll view's refresh and reload events. Every loader checks the shared state in
 * _currentMenu and _currentSortId, and tiles and products share one prefab and grid. Closing
 * slides the window out, then unloads this scene or loads MainScene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StoreManager : MonoBehaviour
{
    public GameObject _root;
    public GameObject _mainWindow;
    public GameObject _storeImage;
    public GameObject _storeName;
    public Image _storeFavorite;
    public RectTransform MenuView;
    public RectTransform ContentView;
    public RectTransform NaviView;
    public LoadingManager _loading;
    public GameObject menuItemPrefab;
    public GameObject goodsItemPrefab;
    
    private string testString;
    private float screenWidth;
    private float screenHeight;
    /// <summary>
    /// Height of one menu row: 7% of the screen height in pixels. It is used both to size the rows
    /// and to stack them.
    /// </summary>
    private float lineHeight;

    private RectTransform MenuContent;
    private RectTransform GoodsContent;
    /// <summary>
    /// The highlighted menu row. Its GameObject name is its index in goods_info, which MenuClicked
    /// and LoadItems parse back with int.Parse.
    /// </summary>
    private GameObject _currentMenu;
    /// <summary>
    /// The data object of the category reply. LoadData, MenuClicked and ChangeMainContent all index
    /// its goods_info array.
    /// </summary>
    private JSONObject _jsonData;
    private Sprite menuBackSprite;
    private Sprite sortBackSprite;
    /// <summary>
    /// The last product page requested for _currentSortId. Pages start at 1, and 0 means none has
    /// been requested yet.
    /// </summary>
    private int _page = 0;
    private JSONObject _goodsData;
    public ScrollRectRef _scrollRectRef;
    public GameObject _emptyTip;
    /// <summary>
    /// The id of the category whose products are listed, or null while subcategory tiles are shown.
    /// The refresh and reload handlers do nothing while it is null.
    /// </summary>
    private string _currentSortId;

    void Start()
    {
        // Subscribed here and removed in OnDisable, so OnSceneActived follows switches between
        // this scene and scenes loaded over it.
        SceneManager.activeSceneChanged += OnSceneActived;
 
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("StoreScene"));

        GameObject.Find("/root/Canvas/Background").GetComponent<Image>().sprite = Helper.g_storeScreen;

        _goodsData = new JSONObject();
        _currentMenu = null;
        menuBackSprite = Resources.Load("Textures/menuBack", typeof(Sprite)) as Sprite;
        sortBackSprite = Resources.Load("Textures/sortBack", typeof(Sprite)) as Sprite;
        _loading.gameObject.SetActive(false);
        // The prefabs are hidden templates, so every Instantiate below must call SetActive(true)
        // on its copy.
        menuItemPrefab.SetActive(false);
        goodsItemPrefab.SetActive(false);

        screenWidth = Screen.width;
        screenHeight = Screen.height;
        lineHeight = screenHeight * 0.07f;
        MenuContent = MenuView.Find("Viewport/Content").GetComponent<RectTransform>();
        GoodsContent = ContentView.Find("Viewport/Content").GetComponent<RectTransform>();
        float itemSize = 0;
        // Screens under a 1.4 ratio give the menu a quarter of the width and four grid columns: a
        // width of 1536 gives (1536*0.75-100)/4 = 263 px cells. Taller screens give it a third and
        // two columns: a width of 1080 gives (1080*0.67-60)/2 = 331.8 px.
        if (screenHeight / screenWidth < 1.4)
        {
            MenuView.anchorMax = new Vector2(0.25f, 0.85f);
            ContentView.anchorMin = new Vector2(0.25f, 0);
            NaviView.anchorMin = new Vector2(0.25f, 0.78f);
            itemSize = (screenWidth * 0.75f - 100) / 4;
        }
        else
        {
            MenuView.anchorMax = new Vector2(0.33f, 0.85f);
            ContentView.anchorMin = new Vector2(0.33f, 0);
            NaviView.anchorMin = new Vector2(0.33f, 0.78f);
            itemSize = (screenWidth * 0.67f - 60) / 2;
        }
        // Cells are 1.2 times as tall as they are wide, so a 263 px cell is 315.6 px tall.
        GoodsContent.GetComponent<GridLayoutGroup>().cellSize = new Vector2(itemSize, itemSize * 1.2f);

        _scrollRectRef.OnRefreshData += OnRefreshGoodsListData;
        _scrollRectRef.OnReloadData  += OnReloadGoodsListData;

        _loading.ShowLoading();

        // Moves the window's centre to the screen centre over one second. DelayLoadData waits the
        // same second before it sends its request.
        Vector3 to = new Vector3(screenWidth / 2, screenHeight / 2, 0);
        iTween.MoveTo(_mainWindow, to, 1f);

        StartCoroutine(DelayLoadData());
    }

    private IEnumerator DelayLoadData()
    {
        yield return new WaitForSeconds(1);

        SignWWWForm form = new SignWWWForm();
        form.AddField("storeId", Helper.g_storeId);
        form.AddField("userId", UserCenter.UserId);
        StartCoroutine(WebRequest.ApiPost("Product/getStoreCategory.php", form,
        (JSONObject data) =>
        {
            // Only the failure and error branches hide the loading overlay here. The success path
            // hands off to LoadData.
            if (data["success"].b)
            {
                _jsonData = data["data"];
                LoadData();
            }
            else
            {
                _loading.HideLoading();
                Helper.ShowMessageBox(data["msg"].str);
            }
        }, 
        (string error) =>
        {
            _loading.HideLoading();
            Helper.ShowMessageBox("网络不给力，请稍后再试。");
        }));
    }

    private void LoadData()
    {
        // The icon's sprite also holds the favourite state. FavoriteStoreClicked reads the sprite
        // name back to decide whether to add or remove the store.
        _storeFavorite.sprite = _jsonData["favorited"].b ? Resources.Load<Sprite>("Textures/favorited") : Resources.Load<Sprite>("Textures/favorite");
        _storeName.GetComponent<Text>().text = _jsonData["store_name"].str;

        int i;
        // i is declared outside the loop so that, once the loop ends, it equals the number of
        // categories, which sizes the menu content below.
        for (i = 0; i < _jsonData["goods_info"].Count; i++)
        {
            JSONObject item = _jsonData["goods_info"][i];
            GameObject menuItem = Instantiate(menuItemPrefab, MenuContent.transform);
            menuItem.SetActive(true);
            menuItem.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            menuItem.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            menuItem.GetComponent<RectTransform>().sizeDelta = new Vector2(menuItem.GetComponent<RectTransform>().sizeDelta.x, lineHeight);
            // Rows stack top-down at y = -i*lineHeight. On a 1920 px tall screen lineHeight is
            // 134.4, so row 2 sits at -268.8.
            menuItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * lineHeight);
            menuItem.transform.Find("Text").GetComponent<Text>().text = item["name"].str;
            // The row is named by its index so the click handler can map it back to goods_info.
            menuItem.name = "" + i;

            // Row 0 starts selected, with the light background and its name in the navigation bar.
            // The other rows get the unselected sprite and dark text.
            if (i > 0)
            {
                menuItem.GetComponent<Image>().sprite = menuBackSprite;
                menuItem.GetComponent<Image>().color = Color.white;
                menuItem.transform.Find("Text").GetComponent<Text>().color = new Color32(47, 47, 47, 255);
            }
            else
            {
                _currentMenu = menuItem;
                menuItem.GetComponent<Image>().color = new Color32(245, 245, 245, 255);
                NaviView.Find("Navi Text").GetComponent<Text>().text = item["name"].str;

            }
        }

        // Fits the content height to all rows by moving its bottom edge. With a 1920 px screen and
        // 5 categories, offsetMin.y = 1632 - 672 = 960.
        MenuContent.offsetMin = new Vector2(0, screenHeight * 0.85f - i * lineHeight);
        
        ChangeMainContent(0);
    }

    public void MenuClicked(GameObject obj)
    {
        Debug.Log(_currentMenu.transform.Find("Text").GetComponent<Text>().text);
        Debug.Log(NaviView.Find("Navi Text").GetComponent<Text>().text);
        // Clicking the category whose name is already in the bar does nothing. The bar only
        // matches while ItemClicked has not appended a subcategory, so after drilling in, the same
        // row reloads.
        if(obj.transform.Find("Text").GetComponent<Text>().text.Equals(NaviView.Find("Navi Text").GetComponent<Text>().text))
        {
            return;
        }

        // Restores the previous row to the unselected look before the clicked one is highlighted.
        _currentMenu.GetComponent<Image>().sprite = menuBackSprite;
        _currentMenu.GetComponent<Image>().color = Color.white;
        _currentMenu.transform.Find("Text").GetComponent<Text>().color = new Color32(47, 47, 47, 255);

        _currentMenu = obj;
        _currentMenu.GetComponent<Image>().sprite = sortBackSprite;
        _currentMenu.GetComponent<Image>().color = new Color32(245, 245, 245, 255);
        _currentMenu.transform.Find("Text").GetComponent<Text>().color = Helper.OrangeColor;
        // Resets the bar to the category name alone, which drops any subcategory suffix.
        NaviView.Find("Navi Text").GetComponent<Text>().text = _jsonData["goods_info"][int.Parse(_currentMenu.name)]["name"].str;

        ChangeMainContent(int.Parse(_currentMenu.name));
    }

    private void ChangeMainContent(int menuId)
    {
        // A category with a sort_list shows subcategory tiles first, with no product list to
        // refresh or page. Without one, its products load directly.
        if(_jsonData["goods_info"][menuId]["sort_list"].Count > 0)
        {
            // A null id makes both paging handlers no-ops and keeps the new LoadStoreList loop
            // running.
            _currentSortId = null;
            StartCoroutine(LoadStoreList(_jsonData["goods_info"][menuId]["sort_list"]));
        }
        else
        {
            // The id must be set before the refresh, because OnRefreshGoodsListData returns at
            // once on null.
            _currentSortId = _jsonData["goods_info"][menuId]["id"].str;
            OnRefreshGoodsListData();
        }
    }

    private IEnumerator LoadStoreList(JSONObject data)
    {
        _emptyTip.SetActive(false);
        ClearContentChildren();
        // Keeps the row that was selected at the start, so the loop can tell when another menu has
        // been chosen. Tiles are added one per frame.
        GameObject menu = _currentMenu;
        for (int i = 0; i < data.list.Count; i++)
        {
            // Stops once another menu or a subcategory's products replace these tiles.
            if (menu != _currentMenu || _currentSortId != null)
            {
                break;
            }
            JSONObject item = data[i];
            GameObject goodsItem = Instantiate(goodsItemPrefab, GoodsContent.transform);
            goodsItem.SetActive(true);
            goodsItem.transform.Find("Title").GetComponent<Text>().text = item["name"].str;
            // Tiles get a sortId and are not tagged Goods here, which is how ItemClicked tells
            // them from products.
            goodsItem.GetComponent<GoodsItem>().sortId = int.Parse(item["id"].str);
            goodsItem.transform.Find("ImageMask/Image").GetComponent<SDWebImage>().imageURL = item["img_url"].str + "?x-oss-process=style/list_img";
            goodsItem.name = "" + i;
            yield return null;
        }
    }

    private void OnRefreshGoodsListData()
    {
        if (_currentSortId == null)
        {
            return;
        }
        _emptyTip.SetActive(false);
        // A refresh of a product list always restarts at page 1 and re-enables paging.
        _page = 1;
        _goodsData.Clear();
        _scrollRectRef.HaveNoMoreData = false;

        ClearContentChildren();
        LoadGoodsList(_page);
    }

    private void OnReloadGoodsListData()
    {
        if (_currentSortId == null)
        {
            return;
        }
        // _page is advanced before the request. LoadGoodsList steps it back by one if the request
        // fails.
        _page += 1;
        
        LoadGoodsList(_page);
    }

    private void LoadGoodsList(int page)
    {
        _loading.ShowLoading();
        SignWWWForm form = new SignWWWForm();
        form.AddField("catId", _currentSortId);
        form.AddField("userId", UserCenter.UserId);
        form.AddField("storeId", Helper.g_storeId);
        // The callbacks capture page, so each reply is handled against the page it asked for, even
        // if _page has moved since.
        form.AddField("page", page.ToString());
        StartCoroutine(WebRequest.ApiPost("Product/getProductList.php", form,
        (JSONObject data) =>
        {
            _loading.HideLoading();
            if (data["success"].b)
            {

                // An empty page 1 shows the empty tip. An empty later page sets HaveNoMoreData on
                // the scroll view instead.
                if (data["data"].Count > 0)
                {
                    _emptyTip.SetActive(false);
                    if (page == 1)
                    {
                        _goodsData = data["data"];
                    }
                    else
                    {
                        _goodsData.list.Add(data["data"]);
                    }

                    // Passes the current menu index so that LoadItems stops adding rows if another
                    // category is chosen mid-load.
                    StartCoroutine(LoadItems(data["data"], int.Parse(_currentMenu.name)));
                }
                else
                {
                    if (page == 1)
                    {
                        _emptyTip.SetActive(true);

                    }
                    else
                    {
                        _scrollRectRef.HaveNoMoreData = true;
                    }
                }
            }
            else
            {
                // The page failed, so the next scroll asks for it again.
                _page = page - 1;
                Helper.ShowMessageBox(data["msg"].str);
            }
        },
        (string error) =>
        {
            // The same rollback as a failed reply: if page 3 fails, _page goes back to 2.
            _page = page - 1;
            _loading.HideLoading();
            Helper.ShowMessageBox("网络不给力，请稍后再试。");
        }));
    }

    private IEnumerator LoadItems(JSONObject data, int index)
    {
        // The overlay stays up while products are added one per frame. It is hidden whether the
        // loop ends normally or breaks.
        _loading.ShowLoading();

        for (int i = 0; i < data.Count; i++)
        {
            if (index != int.Parse(_currentMenu.name))
            {
                break;
            }
            JSONObject item = data[i];
            GameObject goodsItem = Instantiate(goodsItemPrefab, GoodsContent.transform);
            goodsItem.SetActive(true);
            goodsItem.transform.Find("Title").GetComponent<Text>().text = item["name"].str;
            goodsItem.transform.Find("ImageMask/Image").GetComponent<SDWebImage>().imageURL = item["img_url"].str + "?x-oss-process=style/list_img";
            goodsItem.GetComponent<GoodsItem>().goodsId = int.Parse(item["id"].str);
            goodsItem.name = "" + i;
            // The Goods tag sends a click on this item to the product branch of ItemClicked.
            goodsItem.tag = "Goods";
            yield return null;
        }
        _loading.HideLoading();
    }

    public void ItemClicked(GameObject obj)
    {
        if (obj.tag == "Goods")
        {
            // The product is passed through static Helper fields before _loading is asked to load
            // GoodsScene.
            Helper.g_productType = 1;
            Helper.g_productId = obj.GetComponent<GoodsItem>().goodsId;
            _loading.LoadSceneAdd("GoodsScene");
        }
        else
        {
            // A subcategory tile: its sortId becomes the listed category, the bar reads "Category
            // » Subcategory", and the product list restarts at page 1.
            ClearContentChildren();

            NaviView.Find("Navi Text").GetComponent<Text>().text = NaviView.Find("Navi Text").GetComponent<Text>().text + " » " + obj.transform.Find("Title").GetComponent<Text>().text;
            _currentSortId = obj.GetComponent<GoodsItem>().sortId.ToString();
            OnRefreshGoodsListData();
        }
    }

    public void FavoriteStoreClicked()
    {
        if (!UserCenter.IsLogined)
        {
            // Without a login, the login scene is loaded additively and no request is sent.
            SceneManager.LoadSceneAsync("LoginRegScene", LoadSceneMode.Additive);
        }
        else
        {
            int isCollect = 0;
            // is_collect is 1 to add the store and 2 to remove it, chosen from the sprite
            // currently shown.
            if (_storeFavorite.sprite.name == "favorite")
            {
                isCollect = 1;
            }
            else
            {
                isCollect = 2;
            }
            _loading.ShowLoading();
            SignWWWForm form = new SignWWWForm();
            form.AddField("userId", UserCenter.UserId);
            form.AddField("is_collect", isCollect.ToString());
            form.AddField("type", "2");
            form.AddField("pid", Helper.g_storeId.ToString());
            StartCoroutine(WebRequest.ApiPost("User/setUserCollect.php", form,
            (JSONObject data) =>
            {
                _loading.HideLoading();
                if (data["success"].b)
                {
                    // The icon flips only after the server confirms, so a failed request leaves
                    // the shown state as it was.
                    if (isCollect == 1)
                    {
                        Helper.ShowMessageBox("收藏成功");
                        _storeFavorite.sprite = Resources.Load<Sprite>("Textures/favorited");
                    }
                    else
                    {
                        Helper.ShowMessageBox("取消收藏成功");
                        _storeFavorite.sprite = Resources.Load<Sprite>("Textures/favorite");
                    }
                }
                else
                {
                    Helper.ShowMessageBox(data["msg"].str);
                }
            },
            (string error) =>
            {
                _loading.HideLoading();
                Helper.ShowMessageBox("网络不给力，请稍后再试。");
            }));
        }
    }

    private void OnSceneActived(Scene current, Scene next)
    {
        // Returning to StoreScene shows the root. Leaving for GoodsScene hides it, and any other
        // switch leaves it visible. The loading object is deactivated in both cases.
        if (next.name == "StoreScene")
        {
            _loading.gameObject.SetActive(false);
            _root.SetActive(true);
        }

        if (current.name == "StoreScene")
        {
            if (next.name == "GoodsScene")
                _root.SetActive(false);
            _loading.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        // SceneManager.activeSceneChanged is static, so without this it would keep calling into
        // this component after it is gone.
        SceneManager.activeSceneChanged -= OnSceneActived;

        _scrollRectRef.OnRefreshData -= OnRefreshGoodsListData;
        _scrollRectRef.OnReloadData -= OnReloadGoodsListData;
    }

    public void CloseClicked()
    {
        // If FavoriteScene is loaded, only this scene is unloaded after the slide. Otherwise the
        // background switches to the main screen and MainScene replaces everything.
        if (SceneManager.GetSceneByName("FavoriteScene").IsValid())
        {
            // Moves the window's centre to 1.5 screen widths, right of the screen, over the same
            // second that the coroutine waits.
            Vector3 to = new Vector3(screenWidth * 1.5f, screenHeight / 2, 0);
            iTween.MoveTo(_mainWindow, to, 1f);
            StartCoroutine(WaitForHide(1));
        }
        else
        {
            GameObject.Find("/root/Canvas/Background").GetComponent<Image>().sprite = Helper.g_mainScreen;
            Vector3 to = new Vector3(screenWidth * 1.5f, screenHeight / 2, 0);
            iTween.MoveTo(_mainWindow, to, 1f);
            StartCoroutine(WaitForHideToMain(1));
        }

    }

    IEnumerator WaitForHide(int sec)
    {
        yield return new WaitForSeconds(sec);
        SceneManager.UnloadSceneAsync("StoreScene");
    }

    IEnumerator WaitForHideToMain(int sec)
    {
        yield return new WaitForSeconds(sec);
        SceneManager.LoadScene("MainScene");
    }

    void Update()
    {
        // Escape closes the store only while StoreScene is the active scene, and at most once per
        // second, because the timestamp in Helper is shared.
        if (Input.GetKeyDown(KeyCode.Escape) && SceneManager.GetActiveScene().name == "StoreScene" && Time.realtimeSinceStartup - Helper.LastPressKeyboardTime > 1) //点击返回按键
        {
            Helper.LastPressKeyboardTime = Time.realtimeSinceStartup;
            CloseClicked();
        }
    }

    private void ClearContentChildren()
    {
        // Starts at 1, so the grid's first child is kept. Destroy takes effect at the end of the
        // frame, so childCount and the indices stay stable during the loop.
        for(int i = 1; i < GoodsContent.transform.childCount; ++i)
        {
            Destroy(GoodsContent.transform.GetChild(i).gameObject);
        }
    }
}
