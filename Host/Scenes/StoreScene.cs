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
            GameObject root = Obj("root", null);
            Transform canvas = Canvas().transform;
            canvas.SetParent(root.transform, false);
            Ui("Background", canvas, typeof(Image));
            manager._root = root;

            Transform window = Ui("Store Window", canvas, typeof(Image)).transform;
            window.position = new Vector3(Screen.width * 1.5f, Screen.height / 2f, 0);
            manager._mainWindow = window.gameObject;
            Button("Close", window, manager, "CloseClicked");
            manager._storeImage = Ui("Store Image", window, typeof(Image));
            manager._storeName = Label("Store Name", window).gameObject;
            manager._storeFavorite = Button("Favorite", window, manager, "FavoriteStoreClicked").GetComponent<Image>();
            manager.NaviView = (RectTransform)Ui("Navi View", window, new Vector2(0.33f, 0.78f), new Vector2(1, 0.85f)).transform;
            Label("Navi Text", manager.NaviView);

            // Category menu: child 0 of its content is the row template.
            manager.MenuView = View("Menu View", window, new Vector2(0, 0), new Vector2(0.33f, 0.85f), out Transform menuContent);
            GameObject menuItem = Ui("Menu Item", menuContent, typeof(Image));
            OnClick(menuItem, manager, "MenuClicked", menuItem);
            Label("Text", menuItem.transform);
            menuItem.SetActive(false);
            manager.menuItemPrefab = menuItem;

            // Tiles and products: a grid, child 0 the tile template.
            manager.ContentView = View("Content View", window, new Vector2(0.33f, 0), new Vector2(1, 0.78f), out Transform content);
            content.gameObject.AddComponent<GridLayoutGroup>();
            ScrollRectRef scroll = manager.ContentView.gameObject.AddComponent<ScrollRectRef>();
            scroll.viewport = (RectTransform)content.parent;
            scroll.content = (RectTransform)content;
            manager._scrollRectRef = scroll;
            GameObject goodsItem = Ui("Goods Item", content, typeof(Image), typeof(GoodsItem));
            OnClick(goodsItem, manager, "ItemClicked", goodsItem);
            Label("Title", goodsItem.transform);
            Ui("Image", Ui("ImageMask", goodsItem.transform, typeof(Image)).transform, typeof(Image), typeof(SDWebImage));
            goodsItem.SetActive(false);
            manager.goodsItemPrefab = goodsItem;

            manager._emptyTip = Label("Empty Tip", window, "暂无商品").gameObject;
            manager._emptyTip.SetActive(false);
            manager._loading = Loading(canvas);
        }

        // A view with "Viewport/Content".
        static RectTransform View(string name, Transform parent, Vector2 min, Vector2 max, out Transform content)
        {
            GameObject view = Ui(name, parent, min, max);
            content = Ui("Content", Ui("Viewport", view.transform).transform).transform;
            return (RectTransform)view.transform;
        }
    }
}
