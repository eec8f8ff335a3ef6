/*
 * Drives a picture-frame preview screen. PrepareData fills the group, frame, size and mat lists
 * from one JSON payload and loads the frame asset bundles one at a time, with each
 * LoadFrameComplete call starting the load for the next list item. Once every frame has parsed its
 * JSON, LoadAllFrameModelComplete selects the group, frame and mat named in goods_info, marks
 * loading as done and calls UpdateStatus. UpdateStatus applies the chosen mat to the frame model,
 * and LoadPictureMaterialComplete then builds a table of frames and requests its pictures. Picture
 * callbacks are counted per load pass, and the layout is placed into the normal or AR scene only
 * when the newest pass has fully reported back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// 管理画框预览界面的脚本
//包含画框预览界面上的按钮触发的函数和实现预览功能需要的函数
//主要功能是初始化画框相关的3D模型让用户预览
public class PictureManager : MonoBehaviour {
    
   //数据类型为GameObject类型的全局变量 
   public GameObject _groupScrollView;
   public GameObject _frameScrollView;
   public GameObject _sizeScrollView;
   public GameObject _matScrollView;
   public GameObject _spacingView; 
   public GameObject _spacingButton;
   public GameObject _Manager;
   public LoadingManager _loading;

   //数据类型为GameObject类型的全局变量
   public GameObject _normalRoot;
   public GameObject _arRoot;
   public GameObject _arPlacePoint;
   public GameObject _normalPlacePoint;
   public GameObject _modelRoot;
   /// <summary>
   /// Bottom tab whose icon is tinted blue; ButtonClicked resets it to white when another tab is
   /// chosen.
   /// </summary>
   private GameObject _lastButton;
   /// <summary>
   /// The selected items of each list. Each is an instantiated list item whose name is its index in
   /// the matching JSON list, so later code reads indices with int.Parse(name).
   /// </summary>
   private GameObject _currentGroup;
   private GameObject _currentFrame;
   private GameObject _currentSize;
   private GameObject _currentMat;
   private JSONObject _jsonData;
   /// <summary>
   /// A detached, inactive copy of the selected frame item's "Frame" child. It is rebuilt on each
   /// frame click and handed to TableManager.InitTable as the template for the layout.
   /// </summary>
   private GameObject _frameModel;
   /// <summary>
   /// Spacing is stored as the slider value divided by 100, so a slider value of 5 gives 0.05.
   /// </summary>
   private float _spacing;
   /// <summary>
   /// Holds the length of frame_list during asset loading. LoadPictureMaterialComplete later
   /// overwrites it with the number of pictures expected in the current pass.
   /// </summary>
   private int _frameCount;
   private int _haveLoadFrameCount;
   private Camera _normalCamera;
   private JSONObject _currentFrameJsonData;
   private GameObject _tempGroupFrame;
   private bool _haveLoadAllAsset = false;
   /// <summary>
   /// Index of the newest picture load pass. It starts at -1, so the first pass gets index 0 and
   /// matches the first entry added to _haveLoadPictureCount.
   /// </summary>
   private int _haveLoadPictureTimes = -1;
   /// <summary>
   /// Picture callbacks received so far, one entry per load pass, indexed by pass.
   /// </summary>
   List<int> _haveLoadPictureCount = new List<int>();

   void Start () {

        //初始化发射按钮事件
        ButtonClicked(_groupScrollView.transform.parent.Find("Buttons/Group Button").gameObject);

        // Group, frame and mat cells lay out in two rows: each row is half of the view height
        // minus 60, and a cell's width is 5/6 of that. For example, a height of 460 gives 200 and
        // about 166.7.
        float viewSize = (_groupScrollView.GetComponent<RectTransform>().rect.size.y - 60) / 2;
        float cellSize = viewSize / 6 * 5;
        _groupScrollView.transform.Find("Viewport/Content").GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSize, viewSize);
        _frameScrollView.transform.Find("Viewport/Content").GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSize, viewSize);
        // Size cells are two thirds of the view width, and their height makes three rows from the
        // view height minus 90.
        _sizeScrollView.transform.Find("Viewport/Content").GetComponent<GridLayoutGroup>().cellSize = new Vector2(_groupScrollView.GetComponent<RectTransform>().rect.size.x * 2 / 3, (_groupScrollView.GetComponent<RectTransform>().rect.size.y - 90) / 3);
        _matScrollView.transform.Find("Viewport/Content").GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSize, viewSize);
   }

   public void PrepareData(JSONObject data)
   {
        // Shows the loading overlay and starts a 60-second watchdog that reports failure unless
        // LoadAllFrameModelComplete has set _haveLoadAllAsset by then.
        _loading.ShowLoading();
        StartCoroutine(WaitTime());
        _jsonData = data;

        // Each list holds a hidden template child named "Item". Copies are named "0", "1" and so
        // on, so items can later be found by the path "Viewport/Content/" plus the index.
        GameObject itemRoot = _groupScrollView.transform.Find("Viewport/Content/Item").gameObject;
        for(int i = 0; i < data["group_list"].Count; i++)
        {
            GameObject item = Instantiate(itemRoot);
            item.name = i + "";
            item.SetActive(true);
            item.transform.SetParent(_groupScrollView.transform.Find("Viewport/Content"));
            // The image URL from the payload gets a fixed style query appended before it is
            // loaded.
            item.transform.Find("ImageMask/Image").GetComponent<SDWebImage>().imageURL = data["group_list"][i]["img_url"].str + "?x-oss-process=style/list_img"; ;
            item.transform.Find("Title").GetComponent<Text>().text = data["group_list"][i]["name"].str;
        }

        itemRoot = _frameScrollView.transform.Find("Viewport/Content/Item").gameObject;
        for (int i = 0; i < data["frame_list"].list.Count; i++)
        {
            GameObject item = Instantiate(itemRoot);
            item.name = i + "";
            item.SetActive(true);
            item.transform.SetParent(_frameScrollView.transform.Find("Viewport/Content"));
            item.transform.Find("Title").GetComponent<Text>().text = data["frame_list"][i]["name"].str;
            item.transform.Find("Image").GetComponent<SDWebImage>().imageURL = data["frame_list"][i]["img_src"].str + "?x-oss-process=style/frame_png";
            ;
        }
        // The frame entry's "data" field is a JSON string. Every backslash is removed before it is
        // parsed. Only the first frame is requested here; LoadFrameComplete requests the rest one
        // by one.
        _currentFrameJsonData = new JSONObject(data["frame_list"][0]["data"].str.Replace("\\", ""));
        _frameCount = data["frame_list"].list.Count;
        _haveLoadFrameCount = 0;
        // The bundle is loaded for list item "0", and that item comes back as the parent in
        // LoadFrameComplete, which uses its name to find the next index.
        Helper.Instance.LoadAssetBundle<GameObject>(_currentFrameJsonData["FrameBundleName"].str, _currentFrameJsonData["FramePrefabName"].str, uint.Parse(_currentFrameJsonData["FrameVersion"].str), _frameScrollView.transform.Find("Viewport/Content/0").gameObject, LoadFrameComplete);

        itemRoot = _sizeScrollView.transform.Find("Viewport/Content/Item").gameObject;
        for (int i = 0; i < data["size_list"].list.Count; i++)
        {
            GameObject item = Instantiate(itemRoot);
            item.name = i + "";
            item.SetActive(true);
            item.transform.SetParent(_sizeScrollView.transform.Find("Viewport/Content"));
            item.transform.Find("Title").GetComponent<Text>().text = data["size_list"][i]["name"].str;
            // The size's "id" becomes the GoodsItem itemId. GroupClicked later matches these ids
            // against each group's size_id strings.
            item.GetComponent<GoodsItem>().itemId = int.Parse(data["size_list"][i]["id"].str);
        }

        itemRoot = _matScrollView.transform.Find("Viewport/Content/Item").gameObject;
        for (int i = 0; i < data["mat_list"].list.Count; i++)
        {
            GameObject item = Instantiate(itemRoot);
            item.name = i + "";
            item.SetActive(true);
            item.transform.SetParent(_matScrollView.transform.Find("Viewport/Content"));
            item.transform.Find("ImageMask/Image").GetComponent<SDWebImage>().imageURL = data["mat_list"][i]["img_url"].str + "?x-oss-process=style/list_img"; ;
            item.transform.Find("Title").GetComponent<Text>().text = data["mat_list"][i]["name"].str;
        }
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(60);
        // Fires 60 seconds after PrepareData. If loading has not finished, it hides the overlay
        // and shows a retry message.
        if(!_haveLoadAllAsset)
         {
            _loading.HideLoading();
            Helper.ShowMessageBox("部分数据加载失败\n\n请返回重试");
         }
    }

    //底部按钮点击事件
    public void ButtonClicked(GameObject sender)
    {
        //设置发射色调
        if (_lastButton != null)
        {
            _lastButton.transform.Find("Icon").GetComponent<Image>().color = Color.white;
        }
        _lastButton = sender;
        _lastButton.transform.Find("Icon").GetComponent<Image>().color = Helper.BlueColor;

        //设置scrollview大概样式
        _groupScrollView.SetActive(false);
        _frameScrollView.SetActive(false);
        _sizeScrollView.SetActive(false);
        _matScrollView.SetActive(false);
        _spacingView.SetActive(false);


        switch(sender.name){
            case "Group Button": _groupScrollView.SetActive(true);break;
            case "Border Button":_frameScrollView.SetActive(true);break;
            case "Size Button":_sizeScrollView.SetActive(true);break;
            case "Mat Button":_matScrollView.SetActive(true);break;
            case "Spacing Button":_spacingView.SetActive(true);break;

        }
    }

    // 不同组被按下的调用函数
    public void GroupClicked(GameObject sender)
    {
        //判读点击的是否是当前gourp
        if (_currentGroup != null && _currentGroup.Equals(sender))
            return;
            
        if (_currentGroup != null)
        {
            _currentGroup.transform.Find("Border").GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            _currentGroup.transform.Find("Title").GetComponent<Text>().color = new Color32 (106, 106, 106, 255);
        }
        _currentGroup = sender;
        _currentGroup.transform.Find("Border").GetComponent<Image>().color = Helper.OrangeColor;
        _currentGroup.transform.Find("Title").GetComponent<Text>().color = Helper.OrangeColor;

        //判断当前size组是否属于新当前size组
        bool sizeInGroup = false;
        // The group's index comes from the sender's name. Its size_list lists which size items
        // belong to it.
        JSONObject sizeList = _jsonData["group_list"][int.Parse(sender.name)]["size_list"];
        // sizeInGroup becomes true only when a size is already selected and its itemId appears
        // among the new group's size_id values. Entries without size_id are skipped.
        if (_currentSize != null)
        {
            foreach(JSONObject item in sizeList.list)
            {
                if (item.HasField("size_id") && int.Parse(item["size_id"].str).Equals(_currentSize.GetComponent<GoodsItem>().itemId))
                {
                    sizeInGroup = true;
                    break;
                }
            }
        }
        

        //关闭当前显示的Size组
        foreach(GoodsItem item in _sizeScrollView.transform.Find("Viewport/Content").gameObject.GetComponentsInChildren<GoodsItem>(true) )
        {
            item.gameObject.SetActive(false);
        }

        //显示当前组类型的size组
        foreach (JSONObject item in _jsonData["group_list"][int.Parse(sender.name)]["size_list"].list)
        {
            // Matching is done by string: the item's int itemId is turned into text and compared
            // with size_id.
            string sizeId = item["size_id"].str;
            foreach (GoodsItem sizeItem in _sizeScrollView.transform.Find("Viewport/Content").gameObject.GetComponentsInChildren<GoodsItem>(true))
            {
                if (sizeItem.itemId.ToString().Equals(sizeId))
                {
                    sizeItem.gameObject.SetActive(true);
                }
                
            }
        }

        //如果需要的话，自动选中当前选中的组的第一个size
         if (sizeInGroup)
            StartCoroutine(CoroutineUpdateSpacing());
         else
         {
             // Assumes the group lists at least one size.
             string sizeId = _jsonData["group_list"][int.Parse(sender.name)]["size_list"][0]["size_id"].str;
            foreach (GoodsItem sizeItem in _sizeScrollView.transform.Find("Viewport/Content").gameObject.GetComponentsInChildren<GoodsItem>(true))
            {
                if (sizeItem.itemId.ToString().Equals(sizeId))
                {

                    SizeClicked(_sizeScrollView.transform.Find("Viewport/Content/" + sizeItem.name).gameObject);
                    break;
                }
                
            }
         }
    }

    IEnumerator CoroutineUpdateSpacing()
    {
        // Needs both a group and a size, because the spacing entry is looked up by the group's
        // data and the size's id.
        if (_currentSize == null || _currentGroup == null)
            yield break;
        JSONObject info = _jsonData["group_list"][int.Parse(_currentGroup.name)];
        //等待布置内容
        yield return new WaitForFixedUpdate();
        //初始化间距
        if (TableManager.HaveSpacing(info["table"]) && info.HasField("spacing"))
        {
            string id = _currentSize.GetComponent<GoodsItem>().itemId.ToString();
            // The last entry whose size_id matches wins. If none matches, _spacing keeps its
            // previous value.
            foreach(JSONObject item in info["spacing"].list)
            {
                if (item["size_id"].str.Equals(id))
                    _spacing = float.Parse(item["spacing"].str, CultureInfo.InvariantCulture);
            }
            // The slider works in hundredths, so a spacing of 0.12 sets it to 12.
            _spacingView.transform.Find("Slider").GetComponent<Slider>().value = _spacing * 100;
            _spacingButton.SetActive(true);
        }
        //如果不支持间距系统，就取消选中
        else                
        {
            _spacing = 0;
            _spacingButton.SetActive(false);
            _spacingView.SetActive(false);
        }

        // UpdateStatus does nothing until all assets are loaded and all five selections exist.
        UpdateStatus();
    }

    // 不同边框被按下的回调函数
    public void FrameClicked(GameObject sender)
    {
        //判读点击的是否是当前边框
         if (_currentFrame != null && _currentFrame.Equals(sender))
            return;
        if (_currentFrame != null)
        {
            _currentFrame.transform.Find("Back Mask").gameObject.SetActive(false);
            _currentFrame.transform.Find("Title").GetComponent<Text>().color = new Color32(106, 106, 106, 255);
        }
        _currentFrame = sender;
        _currentFrame.transform.Find("Title").GetComponent<Text>().color = Helper.OrangeColor;
        _currentFrame.transform.Find("Back Mask").gameObject.SetActive(true);

        //添加当前边框模式
        if(_frameModel != null)
            DestroyImmediate(_frameModel, true);
        // Copies the "Frame" object that LoadFrameComplete placed under this list item. The copy
        // stays inactive because it only serves as a template.
        _frameModel = Instantiate(sender.transform.Find("Frame").gameObject, Vector3.zero, new Quaternion());
        _frameModel.name = "Frame";
        _frameModel.SetActive(false);

        UpdateStatus();
    }

    //不同尺寸被按下的回调函数
    public void SizeClicked(GameObject sender)
    {
        //判读点击的是否是当前尺寸
         if (_currentSize != null && _currentSize.Equals(sender))
            return;

        if (_currentSize != null)
        {
            // Restores the unselected grey, semi-transparent tint on the previous size.
            _currentSize.GetComponent<Image>().color = new Color32 (147, 147, 147, 75);
        }
        _currentSize = sender;
        _currentSize.GetComponent<Image>().color = Helper.OrangeColor;

        StartCoroutine(CoroutineUpdateSpacing());
    }

    //点击不同材质的回调函数
    public void MatClicked(GameObject sender)
    {
        //判读点击的是否是当前材质
         if (_currentMat != null && _currentMat.Equals(sender))
            return;

        if (_currentMat != null)
        {
            _currentMat.transform.Find("Border").GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            _currentMat.transform.Find("Title").GetComponent<Text>().color = new Color32 (106, 106, 106, 255);
        }
        _currentMat = sender;
        _currentMat.transform.Find("Border").GetComponent<Image>().color = Helper.OrangeColor;
        _currentMat.transform.Find("Title").GetComponent<Text>().color = Helper.OrangeColor;

        UpdateStatus();
    }

    //间距调整滑条改变时的毁掉函数
    public void OnSliderChanged(Slider slider)
    {
        // A slider value of 12 gives a spacing of 0.12 and the label "12cm". The layout is rebuilt
        // only when dragging ends, in OnSliderEndDrag.
        _spacing = slider.value / 100;
        _spacingView.transform.Find("Spacing Text").GetComponent<Text>().text = slider.value + "cm";
    }

    //当间距调整滑条被拖动后的函数，用于触发重新布置
    public void OnSliderEndDrag()
    {
        UpdateStatus();
    }

    #region AsyncLoad

    //载入边框json回调
    private void LoadFrameComplete(UnityEngine.Object frame, GameObject parent)
    {
        // The loaded prefab is placed under its list item at zero local position, on the "Frame"
        // layer, and kept inactive. FrameClicked later copies it.
        GameObject frameObject = Instantiate(frame as GameObject, Vector3.zero, new Quaternion(), parent.transform);
        frameObject.transform.localPosition = Vector3.zero;
        frameObject.transform.localRotation = new Quaternion(0, 0, 0, 0);
        frameObject.name = "Frame";
        frameObject.SetActive(false);
        Helper.ChangeLayer(frameObject.transform, "Frame");
        // The callback is set before InitJsonData, so the parse completion is counted by
        // LoadFrameJsonDataComplete.
        frameObject.GetComponent<BaseFrameManager>().OnLoadCompleted = LoadFrameJsonDataComplete;
        frameObject.GetComponent<BaseFrameManager>().InitJsonData(_currentFrameJsonData);

        //加载下一个json
        int index = int.Parse(parent.name) + 1;
        if (index < _jsonData["frame_list"].list.Count)
        {
            _currentFrameJsonData = new JSONObject(_jsonData["frame_list"][index]["data"].str.Replace("\\", ""));

            Helper.Instance.LoadAssetBundle<GameObject>(_currentFrameJsonData["FrameBundleName"].str, _currentFrameJsonData["FramePrefabName"].str, uint.Parse(_currentFrameJsonData["FrameVersion"].str), _frameScrollView.transform.Find("Viewport/Content/" + index).gameObject, LoadFrameComplete);
        }

    }

    //载入边框解析json完毕
    private void LoadFrameJsonDataComplete(BaseFrameManager frame)
    {
        // Clears the picture material on each loaded list frame. A material is set only on the
        // selected copy, in CoroutineUpdate.
        frame.GetComponent<BaseFrameManager>().PictureMaterial = null;

        _haveLoadFrameCount += 1;
        // _frameCount still holds the length of frame_list at this point, so this branch runs once
        // every frame has parsed its JSON.
        if (_haveLoadFrameCount >= _frameCount)
        {
            _Manager.GetComponent<GoodsManager>()._isReady = true;
            StartCoroutine(LoadAllFrameModelComplete());
        }
    }

    //载入所有边框模型后的回调
    IEnumerator LoadAllFrameModelComplete()
    {
        //选中第一个组
        for (int i = 0; i < _jsonData["group_list"].Count; i++)
        {
            if (_jsonData["goods_info"]["group_id"].str == _jsonData["group_list"][i]["id"].str)
            {
                GroupClicked(_groupScrollView.transform.Find("Viewport/Content/" + i).gameObject);
                break;
            }
        }
        // Lets the coroutine started by GroupClicked and the pending layout run before the next
        // selection.
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        yield return new WaitForEndOfFrame();
        //选中边框
        for (int i = 0; i < _jsonData["frame_list"].list.Count; i++)
        {
            if (_jsonData["goods_info"]["frame_id"].str == _jsonData["frame_list"][i]["id"].str)
            {
                FrameClicked(_frameScrollView.transform.Find("Viewport/Content/" + i).gameObject);
                break;
            }
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        yield return new WaitForEndOfFrame();
        //选中材质
        for (int i = 0; i < _jsonData["mat_list"].list.Count; i++)
        {
            if (_jsonData["goods_info"]["mat_id"].str == _jsonData["mat_list"][i]["id"].str)
            {
                MatClicked(_matScrollView.transform.Find("Viewport/Content/" + i).gameObject);
                break;
            }
        }

        // The selections above each call UpdateStatus, which returns while this flag is false.
        // Setting the flag first and then calling UpdateStatus builds the layout once.
        _haveLoadAllAsset = true;
        UpdateStatus();
    }

    //更新UI面板显示状态
    private void UpdateStatus()
    {
        if(!_haveLoadAllAsset)
            return;

        // All five must exist, since CoroutineUpdate and LoadPictureMaterialComplete read each of
        // them.
        if (_frameModel == null || _currentMat == null || _currentSize == null || _currentGroup == null || _currentFrame == null)
            return;
       _loading.ShowLoading();
       StartCoroutine(CoroutineUpdate());
    }

    IEnumerator CoroutineUpdate()
    {   
       yield return null;
       //手动为图片材质赋值
       int index = int.Parse(_currentMat.name);
       string matBundleName = _jsonData["mat_list"][index]["asset_bundles"].str;
       string matName = _jsonData["mat_list"][index]["mat_name"].str;
       string matVersion = _jsonData["mat_list"][index]["version"].str;
       // Builds a JSON object with only the picture material fields and passes it to the frame
       // model. The model then calls LoadPictureMaterialComplete when it is done.
       JSONObject data = new JSONObject();
       data.SetField("PictureMaterialBundleName", matBundleName);
       data.SetField("PictureMaterialName", matName);
       data.SetField("PictureMaterialVersion", matVersion);
       _frameModel.GetComponent<BaseFrameManager>().OnLoadCompleted = LoadPictureMaterialComplete;
       _frameModel.GetComponent<BaseFrameManager>().InitJsonData(data);

       yield return null;
    }

    //往role中载入布置图片模型
    private void LoadPictureMaterialComplete(BaseFrameManager frame)
    {
        // Removes the layout that was shown before under the model root.
        if (_modelRoot.transform.childCount > 0)
            Destroy(_modelRoot.transform.GetChild(0).gameObject);

        GameObject container = (GameObject)Resources.Load("Prefabs/Frames");
        GameObject frames = Instantiate(container, Vector3.zero, new Quaternion());
        frames.name = "Frames";

        // A newer rebuild replaces any layout that is still waiting for pictures and has not yet
        // been parented.
        if(_tempGroupFrame != null)
            Destroy(_tempGroupFrame);
        _tempGroupFrame = frames;

        JSONObject groupData = _jsonData["group_list"][int.Parse(_currentGroup.name)];
        // From here on, _frameCount is the number of pictures that this pass must report.
        _frameCount = TableManager.InitTable(groupData["table"], frames, _currentSize.GetComponent<GoodsItem>().itemId.ToString(), _frameModel);
        // Opens a new pass. On the third rebuild, times is 2, and the count list gains its entry
        // at index 2.
        _haveLoadPictureTimes++;
        _haveLoadPictureCount.Add(0);
        // Applies the current spacing through the first child's TableManager before the pictures
        // load.
        frames.transform.GetChild(0).GetComponent<TableManager>().UpdateSize(_spacing);
        // The pass index is captured in a local, so each callback reports the pass it belongs to
        // even after later rebuilds.
        int times = _haveLoadPictureTimes;
        foreach (TableManager item in frames.transform.GetComponentsInChildren<TableManager>())
        {
            item.LoadPicture(LoadTextureComplete, times);
        }

        //调节camera距离以展示所有模型
        AdjustModelCameraDistance(frames);

        //调节图层以实现黑边问题
        Helper.ChangeLayer(frames.transform, "Model");
    }

    //调节视距以显示所有图片模型
    private void AdjustModelCameraDistance(GameObject frames)
    {
        if (frames == null)
            return;

        // Uses the first child table's width and height as the size to fit.
        float width = frames.transform.GetChild(0).GetComponent<TableManager>()._width;
        float height = frames.transform.GetChild(0).GetComponent<TableManager>()._height;

        GameObject viewRect = GameObject.Find("Model View");
        Vector2 viewSize = viewRect.GetComponent<RectTransform>().rect.size;
        Camera camera = GameObject.Find("FreeLookCameraRig/Pivot/Model Camera").GetComponent<Camera>();
        float rate = viewSize.x / viewSize.y;

        // Tangent of half the vertical field of view. The aspect ratio comes from the "Model View"
        // rect, not from the camera.
        float tan = Mathf.Tan(Mathf.Deg2Rad * camera.fieldOfView / 2);
        // A wider layout is fitted horizontally by dividing by the aspect ratio, a taller one
        // vertically. Either distance gets a 1.5× margin. For example, with height 1 and a 60°
        // field of view, z is about 0.866 and the camera sits at about -1.3.
        if (width > height)
        {
            float z = width / 2 / rate / tan;
            camera.transform.localPosition = new Vector3(0, 0, -z * 1.5f);
        }
        else
        {
            float z = (height) / 2 / tan;
            camera.transform.localPosition = new Vector3(0, 0, -z * 1.5f);
        }
    }

    
    //设置场景内物体
    private void PlaceFrames()
    {

        // Destroy is deferred, so removing children while looping by index still visits each one.
        for (int i = 0; i < _normalPlacePoint.transform.childCount; i++)
        {
            Destroy(_normalPlacePoint.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < _arPlacePoint.transform.childCount; i++)
        {
            Destroy(_arPlacePoint.transform.GetChild(i).gameObject);
        }


        // Found by scene path, and present only after CoroutineLoadTextureComplete has moved the
        // pending layout under the model root.
        GameObject model = GameObject.Find("Model Root/Frames");

        // The normal view is checked first. The copy is placed on the "Default" layer so the scene
        // cameras render it, not the model camera.
        if (model != null && _normalRoot.activeInHierarchy)
        {
            GameObject modelCopy = Instantiate(model, Vector3.zero, new Quaternion(), _normalPlacePoint.transform);
            modelCopy.transform.localScale = Vector3.one;
            modelCopy.name = "Model";
            Helper.ChangeLayer(modelCopy.transform, "Default");

            _Manager.GetComponent<ViewControler>().RefreshDirection();
        }
        else if(model != null && _arRoot.activeInHierarchy)
        {
            // The AR copy gets reset local rotation, position and scale, is parented without
            // keeping its world position, and is active only if an AR model has already been
            // placed.
            GameObject modelCopy = Instantiate(model);

            modelCopy.transform.localEulerAngles = Vector3.zero;
            modelCopy.transform.localPosition = Vector3.zero;
            modelCopy.transform.localScale = Vector3.one;
            modelCopy.name = "Model";
            modelCopy.transform.SetParent(_arPlacePoint.transform , false );

            Helper.ChangeLayer(modelCopy.transform, "Default");

            modelCopy.SetActive(_Manager.GetComponent<ViewControler>()._arHavePlacedModel);
        }

        Resources.UnloadUnusedAssets();
        _loading.HideLoading();
    }

    //加载纹理print结果，必须为picture才可以保证是最后个执行的回调函数，否则最后加载的可能会是非完全加载的情况
    private void LoadTextureComplete(int times)
    {
        // Defers the counting by one frame through a coroutine.
        StartCoroutine(CoroutineLoadTextureComplete(times));
    }

    //加载纹理print结果，必须为picture才可以保证是最后个执行的回调函数，否则最后加载的可能会是非完全加载的情况
    IEnumerator CoroutineLoadTextureComplete(int times)
    {
        yield return null;

        // Counts this callback under the pass it came from, so late callbacks from an older pass
        // never add to the newer pass's count.
        _haveLoadPictureCount[times] += 1;

        // The layout is shown only when every picture of the newest load pass has reported back;
        // the count is kept per pass, and callbacks from an older pass, whose index is smaller,
        // are passed over, since _frameCount already holds the newer pass's total.
        if (times == _haveLoadPictureTimes && _haveLoadPictureCount[times] == _frameCount)
        {
            // The layout is attached with its local transform kept, which makes it findable under
            // "Model Root/Frames" in PlaceFrames.
            if (_tempGroupFrame != null)
                _tempGroupFrame.transform.SetParent(_modelRoot.transform, false);
            
            PlaceFrames();
            _Manager.GetComponent<ViewControler>().Begin();
            _loading.HideLoading();
        }
        yield return null;
    }

    //-- Unity函数
    void Update () {
    }


   #endregion
}
