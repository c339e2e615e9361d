/*
 * Builds the teleport list. SetUnLockClosee reduces the saved map points to their distinct stage
 * numbers, and InsSendPoint makes one button per stage under Content_tra. Clicking a button stores
 * that stage as userData.Close, saves, closes the panel and reloads the active scene. CloseItem
 * empties the list on exit and on selection, so the next opening starts fresh.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
public class SendList_script : MonoBehaviour
{
    /// <summary>
    /// 父脚本
    /// </summary>
    public TataGai_script ParentScript;
    /// <summary>
    /// 生成挂点
    /// </summary>
    public Transform Content_tra;
    /// <summary>
    /// 传送地点按钮
    /// </summary>
    public GameObject Button;
    /// <summary>
    /// 退出
    /// </summary>
    public void ExitClick()
    {
        ParentScript.CloseAnReset();
        UnitySingleton<Switch_script>.Instance.IsFrighting = false;
        CloseItem(Content_tra);
    }

    /// <summary>
    /// 按钮效果
    /// </summary>
    public void InsSendPoint()
    {
        // Zero entries are unused slots of the fixed 10-slot array and get no button.
        int[] stages = SetUnLockClosee();
        for (int i = 0; i < stages.Length; i++)
        {
            if(stages[i]!=0)
            {
                GameObject obj = Instantiate(Button);
                // Assigning parent keeps the world scale, so the local scale is reset to one
                // afterwards.
                obj.transform.parent = Content_tra;
                obj.transform.localScale = Vector3.one;
                obj.name = "Point_" + stages[i];
                // The button's second child is shown only on the stage the user is currently on.
                if (stages[i] == UnitySingleton<DataManager>.Instance.userData.Close)
                {
                    obj.transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    obj.transform.GetChild(1).gameObject.SetActive(false);
                }
                
                obj.GetComponentInChildren<Text>().text = stages[i] + "." + UnitySingleton<Switch_script>.Instance.FiledName[stages[i]];
                obj.GetComponent<Button>().onClick.AddListener(() => {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    // Stages come from one leading character, so the last character of a name like
                    // Point_3 gives back 3.
                    int stage = int.Parse(obj.name.Substring(obj.name.Length - 1, 1));
                    UnitySingleton<DataManager>.Instance.userData.Close = stage;
                    UnitySingleton<DataManager>.Instance.SaveUserData();
                    CloseItem(Content_tra);
                    ParentScript.CloseAnReset();
                    UnitySingleton<DataManager>.Instance.exitGameData.sceneType = SceneType.Null;
                    Scene scene = SceneManager.GetActiveScene();
                    Singleton<SceneController>.Instance.LoadSceneAsync(scene.name);
                });
            }
        }
    }

    int[] SetUnLockClosee()
    {
        UnitySingleton<DataManager>.Instance.LoadMapData(0);
        int stage, j, p;
        p = j = 0;
        int[] stages = new int[10];

        
        //获取解锁的最大关卡
        if (UnitySingleton<Switch_script>.Instance.IsSaveMap)
        {
            for (int i = 0; i < UnitySingleton<DataManager>.Instance.MapData.pointDatas.Count; i++)
            {
                stage = int.Parse(UnitySingleton<DataManager>.Instance.MapData.pointDatas[i].Substring(0, 1));
                
                // A stage is recorded only when it is larger than the last one recorded. Points
                // 1a, 1b, 2a, 3a give stages 1, 2, 3 followed by zeros.
                if (stages[j] != stage && stages[p] <stage)
                {
                    //存储有多少不同得数字
                    stages[j] = stage;

                    //用于储存上一个数字在数组中的位置
                    p = j;
                    j++;
                }
                
            }
            
        }
        else
        {
            // Without saved map data the array keeps only zeros, and InsSendPoint makes no
            // buttons.
            Debug.Log("没有地图数据");
        }
        return stages;

    }

    /// <summary>
    /// 销毁旧的传送地点
    /// </summary>
    public void CloseItem(Transform tra)
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed while the loop
        // walks the indices.
        for (int i = 0; i < tra.childCount; i++)
        {
            Destroy(tra.GetChild(i).gameObject);
        }
    }
}
