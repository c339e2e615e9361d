/*
 * Keeps the target's bleed and its icon. ExceStates receives the monster's effect fields from
 * MonsterReading_script.Reading and starts or refreshes a bleed. While frighting_.onReading is
 * set, Update counts the bleed down, takes HP from HP_slider on each tick and passes the new HP to
 * frighting_.Death with the flag true. ClearExceStates ends the bleed and destroys every icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class Risker_obj_script : MonoBehaviour
{
    public Frighting_script frighting_;
    public Slider HP_slider;
    public Text HP_txt;
    public Transform Handle_img;
    private Text[] Exceptxts = new Text[3];
    public Transform Content;
    public GameObject Excep_txt;
    public Sprite[] ExcepSpries;
    float Bleeding;
    float BleLoss;
    float BleSpa;
    void Update()
    {
        if (frighting_.onReading)
        {
            if (Bleeding > 0)
            {
                // Time left drops at 1.3 times game time, but ticks use plain deltaTime, so
                // BleLoss is taken every 0.8 s of game time.
                Bleeding -= Time.deltaTime*1.3f;
                Exceptxts[0].text = "流血:" + Bleeding.ToString("0.0");
                if (BleSpa >= 0.8f)
                {
                    HP_slider.value -= BleLoss;
                    HP_txt.text = HP_slider.value + "/" + HP_slider.maxValue;
                    Switch_script.Instance.BttleRecords(Handle_img, "-" + BleLoss, Color.red, TextAnchor.MiddleLeft);
                    frighting_.Death(true, HP_slider.value);
                    BleSpa = 0;
                }
                else
                {
                    BleSpa += Time.deltaTime;
                }
            }
            else
            {
                BleLoss = 0;
                BleSpa = 0;
                Bleeding = 0;
                // Once the icon is destroyed, Unity's null check on the stale reference is true,
                // so Destroy stops being called.
                if (Exceptxts[0] != null)
                    Destroy(Exceptxts[0].transform.parent.gameObject);
            }
        }
    }
    public void ExceStates(string[] effect)
    {
        // Effects other than 流血 are ignored here. effect needs four fields, because the chance is
        // read from effect[3].
        if (effect.Length >= 2)
        {
            switch (effect[0])
            {
                case "流血":
                    if (Random.Range(1, 101) <= int.Parse(effect[3])
                        || int.Parse(effect[3]) == 0)
                    {
                        // Only a new bleed makes an icon, and applying it again replaces the time
                        // and loss; here BleLoss is used as parsed, without rounding.
                        if (Bleeding == 0 && BleLoss == 0)
                            InsExcep_txt(Excep_txt, Content, 0);
                        BleLoss = float.Parse(effect[2]);
                        Bleeding = float.Parse(effect[1]);
                    }
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 怪物异常状态图标
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="parent"></param>
    void InsExcep_txt(GameObject prefab, Transform parent, int index)
    {
        // The icon is made whatever the current HP is.
        GameObject Excep = Instantiate(prefab);
        Excep.transform.parent = parent;
        Excep.transform.localScale = Vector3.one;
        Exceptxts[index] = Excep.GetComponentInChildren<Text>();
        Excep.GetComponentInChildren<Image>().sprite = ExcepSpries[index];
    }
    public void ClearExceStates()
    {
        Bleeding = 0;
        BleLoss = 0;
        BleSpa = 0;
        // Destroy waits until the end of the frame, so childCount stays the same and the loop
        // reaches every child.
        for (int i = 0; i < Content.childCount; i++)
        {
            Destroy(Content.GetChild(i).gameObject);
        }
    }
}
