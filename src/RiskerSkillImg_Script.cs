using UnityEngine;
using UnityEngine.UI;
public class RiskerSkillImg_Script : MonoBehaviour
{
    public Image Circle_img; //光环
    public Image SkillIcon_img; //技能图标
    public Image Fill_img; //填充
    public Sprite[] Circles;
    public Sprite[] Skillcon;
    public Sprite[] Fills;
    public RiskerCfg riskerCfg;
    /// <summary>
    /// 设置图片
    /// </summary>
    public void SetImg(RiskerCfg risker)
    {
        riskerCfg = risker;
        // IconIndex is "circle,icon,fill" sprite indexes. Any empty field becomes a random 0 to 5,
        // so each sprite array needs at least six entries for that case.
        string[] str = riskerCfg.IconIndex.Trim().Split(',');
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == "")
            {
                str[i] = Random.Range(0, 6).ToString();
            }
        }
        // Needs at least three fields; a shorter IconIndex fails at str[1] or str[2].
        SetImg(int.Parse(str[0]), int.Parse(str[1]), int.Parse(str[2]));
    }
    /// <summary>
    /// 设置图片
    /// </summary>
    void SetImg(Image image, Sprite sprite)
    {
        image.sprite = sprite;
    }
    /// <summary>
    /// 设置图片
    /// </summary>
    void SetImg(int i0, int i1, int i2)
    {
        SetImg(Circle_img, Circles[i0]);
        SetImg(SkillIcon_img, Skillcon[i1]);
        SetImg(Fill_img, Fills[i2]);
    }
}
