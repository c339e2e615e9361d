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
        string[] indexes = riskerCfg.IconIndex.Trim().Split(',');
        for (int i = 0; i < indexes.Length; i++)
        {
            if (indexes[i] == "")
            {
                indexes[i] = Random.Range(0, 6).ToString();
            }
        }
        // Needs at least three fields; a shorter IconIndex fails at indexes[1] or indexes[2].
        SetImg(int.Parse(indexes[0]), int.Parse(indexes[1]), int.Parse(indexes[2]));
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
    void SetImg(int circleIndex, int iconIndex, int fillIndex)
    {
        SetImg(Circle_img, Circles[circleIndex]);
        SetImg(SkillIcon_img, Skillcon[iconIndex]);
        SetImg(Fill_img, Fills[fillIndex]);
    }
}
