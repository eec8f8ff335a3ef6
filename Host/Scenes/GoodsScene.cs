// The product screen: GoodsManager and ViewControler on "Manager", the config panel with PictureManager, the hand-held and AR views.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using UnityStandardAssets.Cameras;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the product screen: the 3D rigs, the AR and hand-held roots, the sliding UI panels,
    /// and the wiring of GoodsManager, ViewControler and PictureManager to them.
    /// </summary>
    static class GoodsScene
    {
        public static void Build()
        {
            // GoodsManager and ViewControler share one object named "Manager", which
            // PictureManager also gets as _Manager.
            GameObject manager = Obj("Manager", null, typeof(GoodsManager), typeof(ViewControler));
            GoodsManager goods = manager.GetComponent<GoodsManager>();
            ViewControler view = manager.GetComponent<ViewControler>();

            // 3D: the light, the config preview (its camera renders into "Model View") and the layouts' root.
            Obj("Directional Light", null, typeof(Light)).transform.rotation = Quaternion.Euler(50, -30, 0);
            // The preview camera sits three units behind Pivot under the rig, facing it.
            Transform pivot = Obj("Pivot", Obj("FreeLookCameraRig", null).transform).transform;
            Obj("Model Camera", pivot, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -3);
            // Model Root, outside every view, is handed to PictureManager as _modelRoot.
            GameObject modelRoot = Obj("Model Root", null);

            // Hand-held view: gravity turns FreeLookRoot, a pinch moves the camera.
            GameObject normal = Obj("Normal", null, typeof(ZoomGesture));
            // FreeLookRoot sits between Normal and the rig, so turning it turns the whole
            // hand-held camera.
            Transform freeLook = Obj("FreeLookRoot", normal.transform).transform;
            Transform rig = Obj("FreeLookCameraRig", freeLook, typeof(FreeLookCam)).transform;
            Obj("Normal Model Camera", Obj("Pivot", rig).transform, typeof(Camera)).transform.localPosition = new Vector3(0, 0, -3);
            // Both ViewControler and PictureManager get this anchor for the hand-held view.
            GameObject normalPlacePoint = Obj("Normal Place Point", normal.transform);
            // The hand-held root starts inactive, since the app starts in AR.
            normal.SetActive(false);

            // AR view (the app starts in it): session, the origin with the managers and camera, the
            // placement root that a tap moves onto a plane, and the wall a drag slides the model along.
            GameObject ar = Obj("AR", null);
            ARSession session = Obj("AR Session", ar.transform, typeof(ARSession)).GetComponent<ARSession>();
            // The session starts disabled and the origin inactive, so AR does nothing until
            // ViewControler turns them on.
            session.enabled = false;
            GameObject origin = Obj("AR Session Origin", ar.transform, typeof(ARPlaneManager), typeof(ARPointCloudManager), typeof(ARRaycastManager));
            Camera arCamera = Obj("AR Camera", origin.transform, typeof(Camera)).GetComponent<Camera>();
            origin.SetActive(false);
            origin.GetComponent<ARPlaneManager>().planePrefab = (GameObject)Resources.Load("Prefabs/AR Feathered Plane");
            origin.GetComponent<ARPointCloudManager>().pointCloudPrefab = (GameObject)Resources.Load("Prefabs/AR Point Cloud Debug Visualizer");
            // The place root holds both the place point and the wall, so a tap that moves the root
            // moves them together.
            Transform placeRoot = Obj("AR Place Root", ar.transform).transform;
            GameObject arPlacePoint = Obj("AR Place Point", placeRoot);
            // A tap turns the root to (-90, plane yaw - 90, 0); this turn undoes that, so the model
            // stands upright facing the camera, and the wall (a thin box) lies in the model's plane.
            arPlacePoint.transform.localEulerAngles = new Vector3(0, 90, 90);
            // The wall is 20 x 20 units and 0.01 thin, on the "Wall" layer.
            GameObject wall = Obj("Wall", placeRoot, typeof(BoxCollider));
            wall.layer = LayerMask.NameToLayer("Wall");
            wall.transform.localEulerAngles = new Vector3(0, 90, 90);
            wall.GetComponent<BoxCollider>().size = new Vector3(20, 20, 0.01f);

            // UI: MainPanel slides left to the config view and right to the photo view.
            Transform canvas = Canvas().transform;
            // Photo View (x -1 to 0) and ConfigView (x 1 to 2) are children of MainPanel, so
            // moving the panel one screen width brings one of them on screen.
            GameObject mainPanel = Ui("MainPanel", canvas);
            Transform mainView = Ui("Main View", mainPanel.transform).transform;
            GameObject toolBar = Ui("Tool Bar", mainView);
            Button("Close Button", toolBar.transform, goods, "CloseClicked");
            // The button's Image goes to GoodsManager as _favorite, starting with the favorite
            // texture.
            Image favorite = Button("Favorite Button", toolBar.transform, goods, "FavoriteClicked").GetComponent<Image>();
            favorite.sprite = Resources.Load<Sprite>("Textures/favorite");
            Button("Photo Button", toolBar.transform, goods, "TakephotoClicked");
            Button("Config Button", toolBar.transform, goods, "MoreClicked");
            // The Guide button calls ShowGuide(true); the tip mask's close calls ShowGuide(false).
            Button("Guide Button", toolBar.transform, view, "ShowGuide", true);
            // The AR button passes its own object to ChangeArNormal.
            GameObject arButton = SelfButton("AR Button", toolBar.transform, view, "ChangeArNormal");
            arButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ar");
            GameObject resetButton = Button("Reset Button", toolBar.transform, view, "Redo").gameObject;
            // The three store buttons have a Button but no listener, start hidden and are handed
            // to GoodsManager.
            GameObject taobao = Ui("Taobao Button", toolBar.transform, typeof(Image), typeof(Button));
            GameObject jd = Ui("JD Button", toolBar.transform, typeof(Image), typeof(Button));
            GameObject pdd = Ui("PDD Button", toolBar.transform, typeof(Image), typeof(Button));
            taobao.SetActive(false);
            jd.SetActive(false);
            pdd.SetActive(false);

            // The two hint animations start hidden.
            GameObject moveDevice = Ui("Move Device", mainView, typeof(Image), typeof(AnimationFade));
            GameObject tapToPlace = Ui("Tap To Place", mainView, typeof(Image), typeof(AnimationFade));
            moveDevice.SetActive(false);
            tapToPlace.SetActive(false);
            GameObject info = Ui("AR Info", mainView);
            GameObject[] hints = new GameObject[3];
            string[] hintTexts = { "请将手机对准墙面", "缓慢移动手机以识别平面", "点击平面放置艺术品" };
            // Builds "Info 1" to "Info 3", each hidden, in the order DisplayInfo receives them.
            for (int i = 0; i < hints.Length; i++)
            {
                hints[i] = Label("Info " + (i + 1), info.transform, hintTexts[i]).gameObject;
                hints[i].SetActive(false);
            }
            info.AddComponent<DisplayInfo>()._infoList = hints;

            Transform photo = Ui("Photo View", mainPanel.transform, new Vector2(-1, 0), new Vector2(0, 1)).transform;
            // The photo Image goes to GoodsManager as _photoView.
            Image photoView = Ui("Photo", photo, typeof(Image)).GetComponent<Image>();
            Button("Download Button", photo, goods, "DownloadClicked");
            Button("Back Button", photo, goods, "BackClicked");

            Transform config = Ui("ConfigView", mainPanel.transform, new Vector2(1, 0), new Vector2(2, 1)).transform;
            // Model View fills the upper half of the config view.
            Ui("Model View", config, new Vector2(0, 0.5f), Vector2.one, typeof(RawImage));
            Button("Return Button", config, goods, "ReturnClicked");
            // The picture view fills the lower half of the config view and starts inactive.
            GameObject pictureView = Ui("Picture View", config, Vector2.zero, new Vector2(1, 0.5f));
            pictureView.SetActive(false);
            PictureManager pictures = pictureView.AddComponent<PictureManager>();
            BuildPictureView(pictures, pictureView.transform);

            // Both guides share one build, differing only in name.
            GameObject guideAR = GuidePages("Picture Guide AR", canvas, view);
            GameObject guideNormal = GuidePages("Picture Guide Normal", canvas, view);
            // The close button is named "Close Button" so it can be found by that name just below.
            GameObject tipMask = TipMask(canvas, "goods_tip", "Close Button");
            // Transform.Find looks only among direct children; this adds a second listener beside
            // Guide's CloseClicked.
            tipMask.transform.Find("Close Button").GetComponent<Button>().onClick.AddPersistentListener(view, "ShowGuide", false);
            Label("Tip", tipMask.transform, "点击下方按钮查看使用指南");

            // One LoadingManager is shared by GoodsManager and PictureManager.
            LoadingManager loading = Loading(canvas);

            goods._loading = loading;
            goods._mainPanel = mainPanel;
            goods._pictureView = pictureView;
            goods._buttons = toolBar;
            goods._favorite = favorite;
            goods._photoView = photoView;
            goods._taobaoButton = taobao;
            goods._jdButton = jd;
            goods._pddButton = pdd;

            // ViewControler gets the session disabled above and the inactive origin.
            view.m_Session = session;
            view._sessionOrigin = origin;
            view._normalRoot = normal;
            view._arRoot = ar;
            view.m_RaycastManager = origin.GetComponent<ARRaycastManager>();
            view._arPlacePoint = arPlacePoint;
            view._normalPlacePoint = normalPlacePoint;
            view.m_ARPlaneManager = origin.GetComponent<ARPlaneManager>();
            view._arCamera = arCamera;
            view._arNormalButton = arButton;
            view._arResetButton = resetButton;
            view._pictureGuideAR = guideAR;
            view._pictureGuideNormal = guideNormal;
            view._tipMask = tipMask;
            view._moveDeviceAnimation = moveDevice;
            view._tapToPlaceAnimation = tapToPlace;

            // PictureManager gets the same roots and place points as ViewControler.
            pictures._Manager = manager;
            pictures._loading = loading;
            pictures._normalRoot = normal;
            pictures._arRoot = ar;
            pictures._arPlacePoint = arPlacePoint;
            pictures._normalPlacePoint = normalPlacePoint;
            pictures._modelRoot = modelRoot;
        }

        // The four lists, the spacing slider and the tab buttons under the picture view.
        static void BuildPictureView(PictureManager pictures, Transform parent)
        {
            // Group rows: a masked Image with SDWebImage, a Title and a transparent Border.
            Transform item = List("Group ScrollView", parent, pictures, "GroupClicked", out pictures._groupScrollView);
            Ui("Image", Ui("ImageMask", item).transform, typeof(Image), typeof(SDWebImage));
            Label("Title", item);
            Ui("Border", item, typeof(Image)).GetComponent<Image>().color = new Color(0, 0, 0, 0);

            // Frame rows: Title, Image and a hidden Back Mask.
            item = List("Frame ScrollView", parent, pictures, "FrameClicked", out pictures._frameScrollView);
            Label("Title", item);
            Ui("Image", item, typeof(Image), typeof(SDWebImage));
            Ui("Back Mask", item, typeof(Image)).SetActive(false);

            item = List("Size ScrollView", parent, pictures, "SizeClicked", out pictures._sizeScrollView);
            // Size rows carry GoodsItem, and the row's own Image (from SelfButton) gets a grey
            // translucent tint.
            item.gameObject.AddComponent<GoodsItem>();
            item.GetComponent<Image>().color = new Color32(147, 147, 147, 75);
            Ui("Image", item, typeof(Image));
            Label("Title", item);

            // Mat rows are built like group rows.
            item = List("Mat ScrollView", parent, pictures, "MatClicked", out pictures._matScrollView);
            Ui("Image", Ui("ImageMask", item).transform, typeof(Image), typeof(SDWebImage));
            Label("Title", item);
            Ui("Border", item, typeof(Image)).GetComponent<Image>().color = new Color(0, 0, 0, 0);

            // The spacing view covers the same area as the lists, above the bottom 20% kept for
            // the tab buttons.
            GameObject spacing = Ui("Spacing View", parent, new Vector2(0, 0.2f), Vector2.one);
            GameObject sliderObject = Ui("Slider", spacing.transform, new Vector2(0.1f, 0.45f), new Vector2(0.9f, 0.55f), typeof(Slider), typeof(EventTrigger));
            Slider slider = sliderObject.GetComponent<Slider>();
            // The slider runs from 0 to 20; the label starts at "0cm".
            slider.maxValue = 20;
            // onValueChanged is bound with the slider itself as its argument, not the float.
            slider.onValueChanged.AddPersistentListener(pictures, "OnSliderChanged", slider);
            EventTrigger.Entry endDrag = new EventTrigger.Entry();
            endDrag.eventID = EventTriggerType.EndDrag;
            endDrag.callback.AddPersistentListener(pictures, "OnSliderEndDrag");
            // Commands.Slide sends OnEndDrag to every end-drag handler on this object, which
            // reaches this EventTrigger entry and so OnSliderEndDrag.
            sliderObject.GetComponent<EventTrigger>().triggers.Add(endDrag);
            Ui("Handle", Ui("Handle Slide Area", sliderObject.transform).transform, typeof(Image), typeof(JustSliderPointWidth));
            Label("Spacing Text", spacing.transform, "0cm");
            pictures._spacingView = spacing;

            Transform buttons = Ui("Buttons", parent, Vector2.zero, new Vector2(1, 0.2f)).transform;
            // Each tab passes its own object to ButtonClicked, so one handler tells the five apart
            // by object.
            foreach (string name in new[] { "Group Button", "Border Button", "Size Button", "Mat Button", "Spacing Button" })
            {
                GameObject button = SelfButton(name, buttons, pictures, "ButtonClicked");
                Ui("Icon", button.transform, typeof(Image));
            }
            // Transform.Find matches a direct child by name.
            pictures._spacingButton = buttons.Find("Spacing Button").gameObject;
        }

        // A scroll view with Viewport/Content and the inactive template "Item", which passes itself to the handler.
        static Transform List(string name, Transform parent, PictureManager pictures, string method, out GameObject view)
        {
            // Each list fills its parent above the bottom 20%, where the tab buttons sit.
            view = Ui(name, parent, new Vector2(0, 0.2f), Vector2.one, typeof(ScrollRect));
            // Content wires the ScrollRect's viewport and content.
            GameObject item = SelfButton("Item", Content(view, typeof(GridLayoutGroup)), pictures, method);
            // The template stays inactive, so only its clones show.
            item.SetActive(false);
            return item.transform;
        }

        // A paged guide (ScrollRect + ScrollPageTool) closed by its button.
        static GameObject GuidePages(string name, Transform parent, ViewControler view)
        {
            GameObject guide = Ui(name, parent, typeof(Image), typeof(ScrollRect));
            // The guide content gets no layout component.
            Transform content = Content(guide);
            for (int i = 1; i <= 3; i++)
            {
                Label("Page " + i, content, "使用指南 " + i);
            }
            // Vertical scrolling is turned off, leaving horizontal paging.
            guide.GetComponent<ScrollRect>().vertical = false;
            guide.AddComponent<ScrollPageTool>();
            Button("Close Button", guide.transform, view, "HideGuide");
            // Hidden until ViewControler shows it.
            guide.SetActive(false);
            return guide;
        }
    }
}
