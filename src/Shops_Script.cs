/*
 * Fills the shop panel from the ClearItem string of the event point that started the current
 * battle, and empties it again when the panel is disabled. The string is a comma-separated run of
 * keywords and numeric IDs. Any entry that int.Parse rejects becomes the current keyword,
 * upper-cased, and each number after it makes one Product_obj under Content, set up as an item,
 * risker or talent. For example, item,3,5,risker,12 yields products for items 3 and 5 and for
 * risker 12.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shops_Script : MonoBehaviour {
    /// <summary>
    /// 所属对象
    /// </summary>
    public TataGai_script ParentScript;
    /// <summary>
    /// 生成物品挂点
    /// </summary>
    public Transform Content;
    /// <summary>
    /// 生成物品预料体
    /// </summary>
    public GameObject Product_obj;
    /// <summary>
    /// 退出
    /// </summary>
    public Button Exit_btn;
	// Use this for initialization
	void Start () {
        // Exiting the shop closes and resets the whole parent view, not just this panel.
        Exit_btn.onClick.AddListener(()=> {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            ParentScript.CloseAnReset();
        });
	}
    
    private void OnDisable()
    {
        for (int i = 0; i < Content.childCount; i++)
        {
            Destroy(Content.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 刷新
    /// </summary>
    public void Show()
    {
        this.gameObject.SetActive(true);
        string keyword = "";
        string[] res = ParentScript.FrightingScript.TriggerScript.eventPoint.ClearItem.Split(',');//读出奖励关键字
        for (int i = 0; i < res.Length; i++)
        {
            try
            {
                int j = int.Parse(res[i]);
                // A number that comes before any keyword matches no branch and is only logged.
                if (keyword == "ITEM")
                {
                    GameObject product = Instantiate(Product_obj);//生成预料体
                    product.transform.parent = Content;//定义父物体
                    product.transform.localScale = Vector3.one;
                    product.GetComponent<Product_Script>().Setitem(res[i]);
                }
                else if (keyword == "RISKER")
                {
                    if (res[i].ToUpper() == "RISKER")
                    {
                        continue;
                    }
                    GameObject product = Instantiate(Product_obj);
                    product.transform.parent = Content;
                    product.transform.localScale = Vector3.one;
                    product.GetComponent<Product_Script>().SetRisker(res[i]);
                }
                else if (keyword == "TALEN")
                {
                    if (res[i].ToUpper() == "RISKER")
                    {
                        continue;
                    }
                    GameObject product = Instantiate(Product_obj);
                    product.transform.parent = Content;
                    product.transform.localScale = Vector3.one;
                    product.GetComponent<Product_Script>().SetTalen(res[i]);
                }
                else
                {
                    Debug.Log("没有这个关键字：" + keyword);
                }

            }
            catch (System.Exception)
            {
                // A failed parse is how a keyword is recognised here, not an error.
                keyword = res[i].ToUpper();
            }

        }
    }

}
