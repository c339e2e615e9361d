/*
 * Counts a frozen skill's ice timer down at 1.3 times game time while the fight is reading and
 * shows it on the slider; at zero it unfreezes the skill and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class RisFrozen_Script:MonoBehaviour
{
    public Slider Slider;
    public float IceTimer;//冰时间
    public RisSkillName_script risSkillName_Script;
    private void Update()
    {
        if (IceTimer >0 && risSkillName_Script.frighting_.onReading) 
        {
            Slider.value = IceTimer -= Time.deltaTime * 1.3f;
            if (IceTimer <= 0)
            {
                IceTimer = 0;
                risSkillName_Script.IsFrozen = false;
                gameObject.SetActive(false);
            }
        }
    }
}
