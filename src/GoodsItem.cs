using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Public fields are serialized by Unity, so the Inspector can set them.
/// </summary>
public class GoodsItem : MonoBehaviour
{
    public int sortId;
    public int goodsId;
    public int itemId;
    // Start is called before the first frame update
    void Start()
    {
  
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
