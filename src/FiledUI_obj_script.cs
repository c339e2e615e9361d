/*
 * Drives the field HUD. On Awake it sets its UI type and wires the bag, return and task buttons.
 * Every fixed step it finds the player if needed and refreshes the bag counters and coordinates
 * from Switch_script and DataManager. The area title and the item "95" count refresh only when
 * ShowFiledUI receives a name, and SetExplore shows the exploration share from FilBeyondval. The
 * return button spends one item "95" to go back to StartScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class FiledUI_obj_script : BaseUi
{
    /// <summary>
    /// 副本名称文本
    /// </summary>
    public Text FiledName_txt;
    /// <summary>
    /// 副本探索度文本
    /// </summary>
    public Text FiledExplore_txt;
    /// <summary>
    /// 小鱼干数量文本
    /// </summary>
    public Text DriedFish_txt;
    public Text BagRAM_txt;
    public Text Item_txt;
    public Text playerPoint_txt;

    /// <summary>
    /// 副本探索度指示器
    /// </summary>
    public Slider FiledExplore_slider;
    public Slider BagRAM_slider;

    /// <summary>
    /// 背包按钮
    /// </summary>
    public Button Bag_btn;
    public Button ReScene_btn;
    public Button Tasks_btn;

    /// <summary>
    /// 背包切换
    /// </summary>
    public BagWin_script bagWin_;
    /// <summary>
    /// 进入条件提示窗口
    /// </summary>
    public ResAccess_Script ResAccess_Script;
    public FiledTask_Script FiledTask_Script;
    /// <summary>
    /// 显示人物坐标
    /// </summary>
    private Transform PlayerTra;
   

    protected override void InitUiOnAwake()
    {
        base.InitUiOnAwake();
    }

    protected override void InitDataOnAwake()
    {
        base.InitDataOnAwake();
        uiid = E_UIID.FiledUI_obj;

        uiType.ShowUiMode = E_ShowUIMode.DoNothing;
        uiType.UiRootType = E_UiRootType.Normal;
        uiType.audio = E_Audio.NotPlay;
        uiType.destroyType = E_DestroyType.Delay;

        // Each lambda only forwards to the matching method and is registered once per Awake.
        Bag_btn.onClick.AddListener(() =>
        {
            ShowBag();
        });

        ReScene_btn.onClick.AddListener(() =>
        {
            ReScene();
        });

        Tasks_btn.onClick.AddListener(() => 
        {
            ShowTasks();
        });
    }

    private void FixedUpdate()
    {
        if (PlayerTra == null)
        {
            // Searched each step until found; the null-conditional leaves PlayerTra null while the
            // player does not exist yet.
            PlayerTra = GameObject.Find("Map_objs/Player_obj(Clone)")?.transform;
        }

        // Called without a name, so only the bag and coordinate parts refresh here.
        ShowFiledUI();
    }

    private void OnDisable()
    {
        // Hides the entry-condition window along with the HUD, so it is closed when the HUD next
        // appears.
        if (ResAccess_Script.gameObject.activeSelf)
        {
            ResAccess_Script.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示副本UI信息
    /// </summary>
    /// <param name="name"></param>
    public void ShowFiledUI(string name = "")
    {
        if (name != "")
        {
            FiledName_txt.text = UnitySingleton<DataManager>.Instance.userData.Close + "." + name;
            // Creates the "95" entry with 0 so the count lookup below cannot miss.
            if (!UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey("95"))
            {
                UnitySingleton<DataManager>.Instance.userData.packeageData.Add("95", 0);
            }
            Item_txt.text = Singleton<CfgController>.Instance.ReadItemCfg("95").Name+":" + UnitySingleton<DataManager>.Instance.userData.packeageData["95"];
        }

        int driedFishIndex = UnitySingleton<Switch_script>.Instance.FindBagItemIndex("4");

        // Everything below, including the bag slider and coordinates, updates only while this
        // index is not -1, that is, while item "4" is found in the bag.
        if (driedFishIndex != -1)
        {
            DriedFish_txt.text = UnitySingleton<Switch_script>.Instance.BagItemes[driedFishIndex].Name + " X " + ReVal((float)UnitySingleton<Switch_script>.Instance.BagItemes[driedFishIndex].Amount);

            SetRedAnima((float)UnitySingleton<Switch_script>.Instance.BagItemes[driedFishIndex].Amount);

            BagRAM_slider.maxValue = UnitySingleton<Switch_script>.Instance.BagROM;
            BagRAM_slider.value = UnitySingleton<Switch_script>.Instance.BagRAM;
            // Shows the value truncated to an int over the maximum; for example, 37.6 of 50 shows
            // as "37/50".
            BagRAM_txt.text = (int)BagRAM_slider.value + "/" + BagRAM_slider.maxValue;

            if (PlayerTra != null)
            {
                playerPoint_txt.text = "坐标：" + PlayerTra.position.x.ToString("0.0") + "，" + PlayerTra.position.y.ToString("0.0");
            }
        }
    }

    /// <summary>
    /// 打开背包
    /// </summary>
    public void ShowBag()
    {
        UnitySingleton<Switch_script>.Instance.IsFrighting = true;
        bagWin_.ShowThis();
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
    }
    /// <summary>
    /// 打开快速返回
    /// </summary>
    public void ReScene()
    {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey("95"))
        {
            // One item "95" is spent before GoHome(false) and the StartScene load. With none, only
            // a tip is queued.
            if (UnitySingleton<DataManager>.Instance.userData.packeageData["95"] >= 1)
            {
                UnitySingleton<DataManager>.Instance.userData.packeageData["95"] -= 1;
                UnitySingleton<Switch_script>.Instance.GoHome(false);
                Singleton<SceneController>.Instance.LoadSceneAsync("StartScene");
            }
            else
            {
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("没有" + Singleton<CfgController>.Instance.ReadItemCfg("95").Name + "无法快速回到起点。");
            }
        }
        else
        {
            Debug.Log("连键都没有");
            // A missing key is added with 0 so later checks find it.
            UnitySingleton<DataManager>.Instance.userData.packeageData.Add("95", 0);
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("没有"+Singleton<CfgController>.Instance.ReadItemCfg("95").Name + "无法快速回到起点。");
        }
    }

    /// <summary>
    /// 设置本副本的探索进度
    /// </summary>
    public void SetExplore(float max)
    {
        // The *100/100 cancels, leaving count/max. For example, 30 explored of 120 gives 0.25,
        // shown as "25.00%", and the slider uses the raw count over max.
        float exploreF = ((float)UnitySingleton<Switch_script>.Instance.FilBeyondval) / max * 100 / 100;
        FiledExplore_txt.text = "本图探索：" + (exploreF*100).ToString("0.00") + "%";
        FiledExplore_slider.maxValue = max;
        FiledExplore_slider.value = UnitySingleton<Switch_script>.Instance.FilBeyondval;
    }

    private int ReVal(float val)
    {
        // Clamps negatives to 0 and truncates toward zero: 3.7 gives 3 and -2 gives 0.
        if (val <= 0)
        {
            return 0;
        }
        else
        {
            return (int)val;
        }
    }

    private void ShowTasks()
    {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        FiledTask_Script.ShowTasks();
    }

    private void SetRedAnima(float val)
    {
        // The threshold of 5 is inclusive: 5 fish sets IsRed true and 6 sets it false.
        if (val <= 5)
        {
            DriedFish_txt.GetComponent<Animator>().SetBool("IsRed", true);
        }
        else
        {
            DriedFish_txt.GetComponent<Animator>().SetBool("IsRed", false);
        }
    }
}
