// FavoriteScene: the user's saved products and shops, two paged lists side by side.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    static class FavoriteScene
    {
        public static void Build()
        {
            FavoriteManager manager = Obj("FavoriteManager", null).AddComponent<FavoriteManager>();
            // The canvas is parented under "root", so Find paths here start "root/Canvas/...", not
            // "Canvas/...".
            GameObject root = Obj("root", null);
            Transform canvas = Canvas().transform;
            canvas.SetParent(root.transform, false);
            Ui("Background", canvas, typeof(Image));
            manager._root = root;

            GameObject window = Window("Favorite Window", canvas);
            manager._mainWindow = window;
            Button("Close", window.transform, manager, "CloseClicked");
            manager._goodsTitle = Label("Goods Title", window.transform, "商品");
            // OnClick adds a Button to the title's own Text object, making the label itself the
            // tab switch.
            OnClick(manager._goodsTitle.gameObject, manager, "GoodsTitleClicked");
            manager._shopTitle = Label("Shop Title", window.transform, "店铺");
            OnClick(manager._shopTitle.gameObject, manager, "ShopTitleClicked");
            // Spans the left half at y 0.84 to 0.85, just below the top of the main area, under
            // the goods title.
            manager._redLine = Ui("Red Line", window.transform, new Vector2(0, 0.84f), new Vector2(0.5f, 0.85f), typeof(Image));

            // Both lists side by side: goods on screen, shops one width to the right.
            GameObject area = Ui("Main Area", window.transform, Vector2.zero, new Vector2(1, 0.85f));
            manager._mainArea = area;
            // Goods fill the main area (x 0 to 1).
            ScrollRectRef goods = List("Goods List", area.transform, Vector2.zero, Vector2.one, manager, "goodsClicked", out manager._goodsItemPrefab);
            // Shops are anchored x 1 to 2, one area width to the right; e.g. with a
            // 1080-pixel-wide area they start at x 1080, off-screen until the area moves.
            ScrollRectRef shops = List("Shop List", area.transform, Vector2.right, new Vector2(2, 1), manager, "shopClicked", out manager._shopItemPrefab);
            manager._goodsScrollRectRef = goods;
            manager._shopScrollRectRef = shops;
            manager._goodsContent = goods.content;
            manager._shopContent = shops.content;
            // The GridLayoutGroup was added to each content by List.
            manager._goodsGroup = goods.content.GetComponent<GridLayoutGroup>();
            manager._shopGroup = shops.content.GetComponent<GridLayoutGroup>();
            // Each empty tip is a child of its list, so it moves with that list; both start
            // hidden.
            manager._goodsEmptyTip = Label("Empty Tip", goods.transform, "暂无收藏").gameObject;
            manager._shopEmptyTip = Label("Empty Tip", shops.transform, "暂无收藏").gameObject;
            manager._goodsEmptyTip.SetActive(false);
            manager._shopEmptyTip.SetActive(false);

            // The loading overlay is a direct child of the canvas.
            manager._loading = Loading(canvas);
        }

        // A scroll list whose content's child 0 is the inactive row template.
        static ScrollRectRef List(string name, Transform parent, Vector2 min, Vector2 max, FavoriteManager manager, string method, out GameObject template)
        {
            GameObject go = Ui(name, parent, min, max, typeof(ScrollRectRef));
            // SelfButton passes the row's own object, so each clone sends itself to goodsClicked
            // or shopClicked; those lower-case names must match the manager's methods.
            template = SelfButton("Item", Content(go, typeof(GridLayoutGroup)), manager, method);
            Label("Title", template.transform);
            Label("Time", template.transform);
            Ui("Image", template.transform, typeof(Image), typeof(SDWebImage));
            // The template stays inactive as content child 0, hidden and out of reach of
            // GameObject.Find.
            template.SetActive(false);
            return go.GetComponent<ScrollRectRef>();
        }
    }
}
