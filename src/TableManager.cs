/*
 * Builds a nested layout of GameObjects from JSON and arranges it in local space. The static
 * InitTable, InitRow and InitCol create a Table, then Row children, then Col children. Each Col
 * holds either a nested Table or one block (public border, fixed border or picture frame), and the
 * calls return how many frames were made. UpdateSize then runs on the built tree: natural sizes
 * bottom-up, shared widths per column index, shared widths per row, borders stretched to their
 * cell, and finally centred positions. Frames later get a spot light and a downloaded picture,
 * loaded one at a time through a flag shared in Helper.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class TableManager : MonoBehaviour
{
    /// <summary>
    /// Size in local units. For fixed borders and frames it is preset from size_list; otherwise
    /// InitSize computes it and the later Update passes overwrite it.
    /// </summary>
    public float _width;
    public float _height;
    /// <summary>
    /// Column index parsed from the JSON; columns with the same value across the rows of one table
    /// end up with one shared width.
    /// </summary>
    public int _index;
    /// <summary>
    /// Picture address for a frame: the size entry's img_src when that is non-empty, else the
    /// block's own img_src.
    /// </summary>
    public string _imgUrl;
    /// <summary>
    /// For borders only. A horizontal border gets the spacing as its height and is stretched to the
    /// cell's width; a vertical one gets it as width and is stretched to the cell's height.
    /// </summary>
    public bool _isHorizontal;
    /// <summary>
    /// Handed to the frame manager as AspectFill; true when the size entry's AspectFill string is
    /// exactly 1.
    /// </summary>
    public bool _aspectFill;
    public BlockStyle _style;

    /// <summary>
    /// The order matters, because each pass reads what the one before wrote.
    /// GetComponentsInChildren includes this object and every active nested table, so all levels
    /// are processed. Column widths must be final before rows sum them, and both must be final
    /// before borders stretch and positions are derived from sizes.
    /// </summary>
    public void UpdateSize(float spacing)
    {
        InitSize(spacing);
        foreach (var tableManager in transform.GetComponentsInChildren<TableManager>())
        {
            tableManager.UpdateColWidth();
        }

        foreach (var tableManager in transform.GetComponentsInChildren<TableManager>())
        {
            tableManager.UpdateRowWidth();
        }

        foreach (var tableManager in transform.GetComponentsInChildren<TableManager>())
        {
            tableManager.UpdatePublicBorderSize();
        }

        foreach (var tableManager in transform.GetComponentsInChildren<TableManager>())
        {
            tableManager.UpdatePosition();
        }
    }

    /// <summary>
    /// Recursively computes natural sizes bottom-up, stores them in _width and _height, and returns
    /// the same pair. Rows stack vertically and columns sit side by side: a Row with columns (2,1)
    /// and (3,1.5) gives (5,1.5), and a Table with rows (5,1.5) and (4,2) gives (5,3.5).
    /// </summary>
    private Vector2 InitSize(float spacing)
    {
        Vector2 rect = new Vector2();
        float width = 0;
        float height = 0;
        switch (_style)
        {
            case BlockStyle.Table:
                foreach (Transform row in transform)
                {
                    Vector2 size = row.GetComponent<TableManager>().InitSize(spacing);
                    height += size.y;
                    if (size.x > width) width = size.x;
                }

                _width = width;
                _height = height;
                break;
            case BlockStyle.Row:
                foreach (Transform col in transform)
                {
                    Vector2 size = col.GetComponent<TableManager>().InitSize(spacing);
                    width += size.x;
                    if (size.y > height) height = size.y;
                }

                _width = width;
                _height = height;
                break;
            case BlockStyle.Col:
                // A Col built by InitCol has exactly one child, either a block or a nested Table,
                // so the Col's size is that child's size.
                Vector2 size1 = transform.GetChild(0).GetComponent<TableManager>().InitSize(spacing);
                width = size1.x;
                height = size1.y;
                _width = width;
                _height = height;
                break;
            case BlockStyle.PublicBorder:
                if (_isHorizontal)
                {
                    // A public border is only spacing thick here. Its length stays 0 until
                    // UpdatePublicBorderSize fills it from the cell.
                    height = spacing;
                    width = 0;
                }
                else
                {
                    width = spacing;
                    height = 0;
                }

                _width = width;
                _height = height;
                break;
            case BlockStyle.FixedBorder:
            case BlockStyle.Frame:
                // Fixed borders and frames keep the sizes read from size_list. Any other style
                // returns (0,0) and leaves its fields untouched.
                width = _width;
                height = _height;
                break;
        }

        rect.x = width;
        rect.y = height;
        return rect;
    }

    private void UpdateColWidth()
    {
        if (_style != BlockStyle.Col) return;
        // Walks Col to Row to Table, then scans every column of that table with the same _index
        // and gives each the widest width. For example, index 1 columns that are 2 and 3 wide both
        // become 3. Each matched column also takes its own row's height, so the cells of a row are
        // equally tall.
        var table = transform.parent.parent;
        float width = 0;
        foreach (Transform row in table.transform)
        {
            foreach (Transform col in row.transform)
            {
                if (col.GetComponent<TableManager>()._index == _index)
                {
                    if (col.GetComponent<TableManager>()._width > width)
                        width = col.GetComponent<TableManager>()._width;
                }
            }
        }

        foreach (Transform row in table.transform)
        {
            foreach (Transform col in row.transform)
            {
                if (col.GetComponent<TableManager>()._index == _index)
                {
                    col.GetComponent<TableManager>()._width = width;
                    col.GetComponent<TableManager>()._height = row.GetComponent<TableManager>()._height;
                }
            }
        }
    }

    private void UpdateRowWidth()
    {
        // Runs after the column pass. It sums each row's already equalised column widths, then
        // widens every row to the longest. For example, rows of 3+2 and 3+1 both become 5, and so
        // does the table.
        if (_style != BlockStyle.Table) return;
        float width = 0;
        foreach (Transform row in transform)
        {
            float rowWidth = 0;
            foreach (Transform col in row.transform)
            {
                rowWidth += col.GetComponent<TableManager>()._width;
            }

            row.GetComponent<TableManager>()._width = rowWidth;
        }

        foreach (Transform row in transform)
        {
            if (row.GetComponent<TableManager>()._width > width) width = row.GetComponent<TableManager>()._width;
        }

        foreach (Transform row in transform)
        {
            row.GetComponent<TableManager>()._width = width;
        }
        _width = width;
    }

    private void UpdatePublicBorderSize()
    {
        // The parent is the Col, whose width and height are final by this pass. A horizontal
        // border therefore spans the whole cell width, and a vertical one the whole cell height.
        if (_style != BlockStyle.PublicBorder) return;
        if (_isHorizontal)
            _width = transform.parent.GetComponent<TableManager>()._width;
        else
            _height = transform.parent.GetComponent<TableManager>()._height;
    }

    private void UpdatePosition()
    {
        // Sets each object's centre relative to its parent, which is itself centred at the origin.
        // Unity's y axis points up, so rows run top to bottom and columns left to right.
        Transform parent = transform.parent;
        switch (_style)
        {
            case BlockStyle.Table:
            case BlockStyle.PublicBorder:
            case BlockStyle.FixedBorder:
            case BlockStyle.Frame:
                // Tables, borders and frames sit at their parent's centre.
                transform.localPosition = Vector3.zero;
                break;
            case BlockStyle.Row:
                // 排版行
                float currentHeight = parent.GetComponent<TableManager>()._height * 0.5f;
                // Starts at the parent's top edge and subtracts each earlier sibling's height
                // until this row is reached. With a table 3.5 tall and rows 1.5 and 2, the first
                // row sits at 1.75-0.75=1 and the second at 1.75-1.5-1=-0.75. Siblings after this
                // one change nothing that is used.
                for (int i = 0; i < parent.childCount; i++)
                {
                    if (parent.GetChild(i).Equals(transform))
                    {
                        transform.localPosition = new Vector3(0, currentHeight - _height * 0.5f, 0);
                    }
                    else
                    {
                        currentHeight -= parent.GetChild(i).GetComponent<TableManager>()._height;
                    }
                }
                break;
            case BlockStyle.Col:
                // 排列列
                float currentWidth = -parent.GetComponent<TableManager>()._width * 0.5f;
                // The same walk runs left to right from the parent's left edge. In a row 5 wide
                // with columns 3 and 2, the first centre is -2.5+1.5=-1 and the second
                // -2.5+3+1=1.5.
                for (int i = 0; i < parent.childCount; i++)
                {
                    if (parent.GetChild(i).Equals(transform))
                    {
                        transform.localPosition = new Vector3(currentWidth + _width * 0.5f, 0, 0);
                    }
                    else
                    {
                        currentWidth += parent.GetChild(i).GetComponent<TableManager>()._width;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 是否存在 spacing
    /// </summary>
    /// <param name="data"></param>
    /// <returns>返回结果</returns>
    public static bool HaveSpacing(JSONObject data)
    {
        // Recursively reports whether any block in the data, including those in nested tables, has
        // style public_border. Arrays of rows and columns are searched element by element and stop
        // at the first hit. A value with neither table nor block gives false.
        bool result = false;
        if (data.IsArray)
        {
            foreach (JSONObject json in data.list)
            {
                if (HaveSpacing(json))
                {
                    result = true;
                    break;
                }
            }
        }
        else
        {
            if (data.HasField("table"))
            {
                result = HaveSpacing(data["table"]);
            }
            else if (data.HasField("block"))
            {
                if (data["block"]["style"].str == "public_border")
                {
                    result = true;
                }
            }
        }

        return result;
    }


    /// <summary>
    /// The data is an array of rows, each an array of column objects. Creates a Table under parent
    /// and returns the number of frames created anywhere beneath it, nested tables included.
    /// </summary>
    public static int InitTable(JSONObject data, GameObject parent, string sizeId, GameObject frameModel)
    {
        var resource = (GameObject) Resources.Load("Prefabs/Table");
        GameObject table = Instantiate(resource, Vector3.zero, new Quaternion(), parent.transform);
        table.GetComponent<TableManager>()._style = BlockStyle.Table;
        table.name = "Table";
        int count = 0;
        for (int i = 0; i < data.list.Count; i++)
        {
            count += InitRow(data[i], table, sizeId, frameModel);
        }
        return count;
    }

    /// <summary>
    /// Creates one Row under the table and one Col per element; the returned count sums the frames
    /// of its columns.
    /// </summary>
    public static int InitRow(JSONObject data, GameObject parent, string sizeId, GameObject frameModel)
    {
        var count = 0;
        var resource = (GameObject) Resources.Load("Prefabs/Table");
        GameObject publicBorderRow = Instantiate(resource, Vector3.zero, new Quaternion(), parent.transform);
        publicBorderRow.GetComponent<TableManager>()._style = BlockStyle.Row;
        publicBorderRow.name = "Row";
        for (int i = 0; i < data.list.Count; i++)
        {
            count += InitCol(data[i], publicBorderRow, sizeId, frameModel);
        }
        return count;
    }

    public static int InitCol(JSONObject data, GameObject parent, string sizeId, GameObject frameModel)
    {
        var resource = (GameObject) Resources.Load("Prefabs/Table");
        GameObject col = Instantiate(resource, Vector3.zero, new Quaternion(), parent.transform);
        // index arrives as a string. int.Parse throws on anything that is not an integer, as
        // bool.Parse does below for is_horizontal.
        col.GetComponent<TableManager>()._index = int.Parse(data["index"].str);
        col.GetComponent<TableManager>()._style = BlockStyle.Col;
        col.name = "Col";
        // A cell holds either a nested table, whose frame count is passed up, or a single block
        // object.
        if (data.HasField("table"))
        {
            return InitTable(data["table"], col, sizeId, frameModel);
        }
        else
        {
            resource = (GameObject) Resources.Load("Prefabs/Table");
            GameObject block = Instantiate(resource, Vector3.zero, new Quaternion(), col.transform);
            switch (data["block"]["style"].str)
            {
                case "public_border":
                    block.name = "Public Border";
                    block.GetComponent<TableManager>()._style = BlockStyle.PublicBorder;
                    block.GetComponent<TableManager>()._isHorizontal =
                        bool.Parse(data["block"]["is_horizontal"].str);
                    break;
                case "fixed_border":
                    // The size is chosen by sizeId; with no matching entry GetRect gives (0,0), so
                    // the border takes no room.
                    Vector2 fixedRect = GetRect(data["block"]["size_list"], sizeId);
                    block.name = "Fixed Border";
                    block.GetComponent<TableManager>()._style = BlockStyle.FixedBorder;
                    block.GetComponent<TableManager>()._width = fixedRect.x;
                    block.GetComponent<TableManager>()._height = fixedRect.y;
                    block.GetComponent<TableManager>()._isHorizontal =
                        bool.Parse(data["block"]["is_horizontal"].str);
                    break;
                case "frame":
                    JSONObject sizeJson = GetSizeJson(data["block"]["size_list"], sizeId);
                    // A frame with no entry for this size stays an empty block, taking no room.
                    if (sizeJson == null) break;
                    Vector2 rect = GetRect(data["block"]["size_list"], sizeId);
                    block.name = "Block";
                    block.GetComponent<TableManager>()._style = BlockStyle.Frame;
                    block.GetComponent<TableManager>()._aspectFill = sizeJson["AspectFill"].str == "1";
                    block.GetComponent<TableManager>()._width = rect.x;
                    block.GetComponent<TableManager>()._height = rect.y;
                    
                    // A non-empty img_src in the size entry overrides the block's own img_src.
                    if (sizeJson.HasField("img_src") && sizeJson["img_src"].str != "")
                        block.GetComponent<TableManager>()._imgUrl = sizeJson["img_src"].str;
                    else
                        block.GetComponent<TableManager>()._imgUrl = data["block"]["img_src"].str;

                    // The frame model becomes the block's first child and stays inactive until its
                    // picture has loaded. PlaceSpotLight and LoadPictureAsync both reach it
                    // through GetChild(0).
                    GameObject model = Instantiate(frameModel, Vector3.zero, new Quaternion(),
                        block.transform);
                    model.name = "Frame";
                    model.SetActive(false);
                    // Only frames count, so InitTable's total equals the number of Frame-style
                    // blocks created.
                    return 1;
                default:
                    break;
            }
            
        }
        // Borders, unknown styles and frames without a size entry add nothing to the count.
        return 0;
    }

    public void PlaceSpotLight()
    {
        // Only frames get a light. It is parented to the frame model, placed at a fixed local
        // offset above the top edge (half the height plus a constant), and tilted about x.
        if (_style != BlockStyle.Frame) return;
        gameObject.SetActive(true);
        GameObject spotLight=Instantiate(Resources.Load<GameObject>("Prefabs/Spot Light"), new Vector3(0,_height*0.5f+0.168f,-0.0769f), new Quaternion(), transform.GetChild(0));
        spotLight.transform.localPosition = new Vector3(0, _height * 0.5f + 0.168f, -0.0769f);
        spotLight.transform.Rotate(new Vector3(80.163f,0,0));

    }

    /// <summary>
    /// times is not used here; it is only handed back to complete once the picture is shown.
    /// </summary>
    public void LoadPicture(HaveCompleteLoadTexture complete, int times)
    {
        if (_style != BlockStyle.Frame) return;
        StartCoroutine(LoadPictureAsync(complete, times));
    }

    private IEnumerator LoadPictureAsync(HaveCompleteLoadTexture complete, int times)
    {
        // Helper.g_framePictureLock is shared by all frames. Each coroutine waits one frame at a
        // time until the flag is clear, then takes it with no yield in between, so among these
        // coroutines only one request is in flight. The flag is cleared only inside the download
        // callback.
        while (Helper.g_framePictureLock)
        {
            yield return null;
        }
        Helper.g_framePictureLock = true;
        SDWebImageOptions options = new SDWebImageOptions();
        options |= SDWebImageOptions.DiskCache;
        options |= SDWebImageOptions.MemoryCache;    
        Singleton<SDWebImageManager>.instance.LoadImageWithURL(_imgUrl,
            options, null,
            delegate(SDWebImageDownloaderError error, Texture2D texture)
            {
                // Cleared first, so waiting frames proceed whether or not this download succeeded.
                Helper.g_framePictureLock = false;
                if (error!=null)
                {
                    Helper.ShowMessageBox(error.description);
                }
                // A destroyed Unity object compares equal to null, so frames removed while the
                // image loaded are skipped.
                if (texture != null && this != null)
                {
                    var frameManager = transform.GetChild(0).GetComponent<BaseFrameManager>();
                    frameManager.PictureTexture = texture;
                    // Sizes are written as invariant-culture strings, so the decimal point is a
                    // dot in any locale.
                    JSONObject data = new JSONObject();
                    data.SetField("Width", _width.ToString(CultureInfo.InvariantCulture));
                    data.SetField("Height", _height.ToString(CultureInfo.InvariantCulture));
                    data.SetField("AspectFill", _aspectFill);
                    data.SetField("IsAppearShadow",true);
                    frameManager.OnLoadCompleted = null;
                    frameManager.InitJsonData(data);
                    frameManager.gameObject.SetActive(true);
                    // complete runs only when a texture was applied, so never after an error that
                    // returned no texture.
                    if (complete != null) complete(times);
                }
                
            });
    }

    /// <summary>
    /// Returns the width and height of the first size_list entry whose size_id equals sizeId. Both
    /// are parsed with the invariant culture so "1.5" reads the same in every locale; with no match
    /// the result is (0,0).
    /// </summary>
    private static Vector2 GetRect(JSONObject data, string sizeId)
    {
        Vector2 rect = new Vector2();
        foreach (JSONObject json in data.list)
        {
            if (json.HasField("size_id") && json["size_id"].str.Equals(sizeId))
            {
                rect = new Vector2(float.Parse(json["width"].str, CultureInfo.InvariantCulture), float.Parse(json["height"].str, CultureInfo.InvariantCulture));
                break;
            }
        }

        return rect;
    }

    /// <summary>
    /// Same lookup as GetRect, but returns the whole entry, or null when no entry matches.
    /// </summary>
    private static JSONObject GetSizeJson(JSONObject data, string sizeId)
    {
        foreach (JSONObject json in data.list)
        {
            if (json.HasField("size_id") && json["size_id"].str.Equals(sizeId))
            {
                return json;
            }
        }

        return null;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
