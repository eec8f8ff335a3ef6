// MainScene: the main screen with its sliding left menu.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    static class MainScene
    {
        public static void Build()
        {
            // The manager is created first, so the buttons below can target it and its fields can
            // be set as each object is built.
            MainManager manager = Obj("MainManager", null).AddComponent<MainManager>();
            Transform canvas = Canvas().transform;
            Obj("FPS", canvas).AddComponent<ShowFPS>();
            LoadingManager loading = Loading(canvas);
            manager.loading = loading.gameObject;

            Transform bar = Ui("Top Bar", canvas, new Vector2(0, 0.93f), Vector2.one, typeof(Image), typeof(TopMoveUp)).transform;
            Button("Menu", bar, manager, "ShowMenu");
            Label("Title", bar, "画框").gameObject.AddComponent<JustFontSize>();
            // Two buttons call LoginClicked: this one in the top bar and Login in the menu panel.
            // The manager keeps both objects, as _loginButton1 and _loginButton2.
            manager._loginButton1 = Button("Avatar", bar, manager, "LoginClicked").gameObject;
            // Scan targets the loading manager, not MainManager, and passes "ScanScene" as the
            // argument to LoadSceneSingleWithoutLoading.
            Transform scan = Button("Scan", canvas, loading, "LoadSceneSingleWithoutLoading", "ScanScene").transform;
            // Both anchors at 0.5 pin the icon to the centre of the Scan button.
            Ui("Icon", scan, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), typeof(Image))
                .AddComponent<PercentOfRect>().WidthPercent = 30;

            GameObject menu = Ui("Left Menu", canvas);
            // Puts the menu's centre half a screen width left of the left edge, for example x =
            // -540 on a 1080-pixel screen, so a full-screen menu starts out of view.
            menu.transform.position = new Vector3(-Screen.width / 2f, Screen.height / 2f, 0);
            manager._leftMenu = (RectTransform)menu.transform;
            Transform panel = Ui("Menu Panel", menu.transform, Vector2.zero, new Vector2(0.6f, 1), typeof(Image)).transform;
            manager._translatePanel = (RectTransform)panel;
            manager._blankArea = (RectTransform)Button("Blank Area", menu.transform, manager, "HideMenu").transform;
            // The blank area begins at x 0.6, where the Menu Panel's 0.6 anchor ends. It covers
            // the screen beside the panel, so a tap there calls HideMenu.
            manager._blankArea.anchorMin = new Vector2(0.6f, 0);

            manager._loginButton2 = Button("Login", panel, manager, "LoginClicked").gameObject;
            GameObject logined = Ui("Logined Area", panel);
            Label("Login Info", logined.transform);
            Button("Logout", logined.transform, manager, "OnUserLogout");
            manager._loginedArea = logined;
            Button("Favorite", panel, manager, "FavoriteClicked");
            Button("History", panel, manager, "HistoryClicked");
            Button("Help", panel, manager, "HelpClicked");
            Button("Feedback", panel, manager, "FeedbackClicked");
            Label("Cache Info", Button("Clear Cache", panel, manager, "ClearCacheClicked").transform);
            Button("About", panel, manager, "AboutClicked");

            manager._tipMask = TipMask(canvas, "main_tip");
        }
    }
}
