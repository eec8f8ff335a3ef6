// StoreScene: a shop's categories on the left, its tiles or products on the right.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    static class StoreScene
    {
        public static void Build()
        {
            StoreManager manager = Obj("StoreManager", null).AddComponent<StoreManager>();
            // All of the scene's UI hangs under root, which the manager keeps as _root; the
            // manager's own object stays outside it.
            GameObject root = Obj("root", null);
            Transform canvas = Canvas().transform;
            // Passing false keeps the canvas's local position, rotation and scale, instead of
            // adjusting them to keep its world pose under root.
            canvas.SetParent(root.transform, false);
            Ui("Background", canvas, typeof(Image));
            manager._root = root;

            Transform window = Window("Store Window", canvas).transform;
            manager._mainWindow = window.gameObject;
            Button("Close", window, manager, "CloseClicked");
            manager._storeImage = Ui("Store Image", window, typeof(Image));
            manager._storeName = Label("Store Name", window).gameObject;
            manager._storeFavorite = Button("Favorite", window, manager, "FavoriteStoreClicked").GetComponent<Image>();
            // The anchors split the window into three parts. Navi View is the strip from y 0.78 to
            // 0.85, right of x 0.33. Menu View takes x 0 to 0.33 up to y 0.85. Content View fills
            // x 0.33 to 1 below y 0.78.
            manager.NaviView = (RectTransform)Ui("Navi View", window, new Vector2(0.33f, 0.78f), new Vector2(1, 0.85f)).transform;
            Label("Navi Text", manager.NaviView);

            // Category menu: child 0 of its content is the row template.
            GameObject menuView = Ui("Menu View", window, new Vector2(0, 0), new Vector2(0.33f, 0.85f));
            manager.MenuView = (RectTransform)menuView.transform;
            GameObject menuItem = SelfButton("Menu Item", Content(menuView), manager, "MenuClicked");
            Label("Text", menuItem.transform);
            // The template is hidden before it is handed over as menuItemPrefab, so it never shows
            // as a row itself.
            menuItem.SetActive(false);
            manager.menuItemPrefab = menuItem;

            // Tiles and products: a grid, child 0 the tile template.
            GameObject contentView = Ui("Content View", window, new Vector2(0.33f, 0), new Vector2(1, 0.78f), typeof(ScrollRectRef));
            manager.ContentView = (RectTransform)contentView.transform;
            manager._scrollRectRef = contentView.GetComponent<ScrollRectRef>();
            GameObject goodsItem = SelfButton("Goods Item", Content(contentView, typeof(GridLayoutGroup)), manager, "ItemClicked");
            goodsItem.AddComponent<GoodsItem>();
            Label("Title", goodsItem.transform);
            // The inner Image sits inside ImageMask and carries SDWebImage next to its own Image
            // component.
            Ui("Image", Ui("ImageMask", goodsItem.transform, typeof(Image)).transform, typeof(Image), typeof(SDWebImage));
            goodsItem.SetActive(false);
            manager.goodsItemPrefab = goodsItem;

            manager._emptyTip = Label("Empty Tip", window, "暂无商品").gameObject;
            manager._emptyTip.SetActive(false);
            // Loading is built last, so as the canvas's latest child it draws above the store
            // window.
            manager._loading = Loading(canvas);
        }
    }
}
