/*
 * Manages one worker row, where the plus and minus buttons change how many of this worker are
 * hired, either by single clicks or by holding a button, which repeats a step every 0.08 seconds
 * from Update. Each step rewrites the count text, saves the count into DataManager's workerData,
 * moves CollectManager.WorkerCount by the same amount and sends a WorkerMessage. The count text is
 * the row's only copy of the count and is parsed back on every step. InitWorker writes to the
 * texts that Awake looks up, so it needs Awake to have run.
 */
using JKFrame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One manor worker row: the worker's name and how many are hired, within CollectManager.MaxWorker.
/// </summary>
public class WorkerItemScript : MonoBehaviour {
    private string workerId = "0";
    private Button leftBtn;
    private Text nameTxt;
    private Text countTxt;
    private Button addBtn;
    private Button subBtn;

    /// <summary>
    /// isAdd and isSub mark which button is held between its pointer down and up; clickTime counts
    /// down to the next repeat step.
    /// </summary>
    private bool isAdd = false;
    private bool isSub = false;
    private float clickTime = 0;
    private float maxClicktime = 0.08f;

    private void Awake() {
        leftBtn = transform.Find("WorkerBtn").GetComponent<Button>();
        nameTxt = transform.Find("WorkerBtn/Text").GetComponent<Text>();
        countTxt = transform.Find("Select/CountText").GetComponent<Text>();
        addBtn = transform.Find("Select/AddBtn").GetComponent<Button>();
        subBtn = transform.Find("Select/SubBtn").GetComponent<Button>();
    }

    private void Start() {
        addBtn.onClick.AddListener(Add);
        subBtn.onClick.AddListener(Sub);
        // Pointer down and up come before the button's click, so a short press changes the count
        // once through Add, while a press held past maxClicktime also adds repeat steps from
        // Update before the click adds one more.
        UguiEventListener.Get(addBtn.gameObject).onDown += AddDown;
        UguiEventListener.Get(addBtn.gameObject).onUp += AddUp;
        UguiEventListener.Get(subBtn.gameObject).onDown += SubDown;
        UguiEventListener.Get(subBtn.gameObject).onUp += SubUp;
    }

    private void Update() {
        if (isAdd) {
            // Example: AddDown sets clickTime to 0.08, so at 60 frames a second it runs out after
            // about five frames; the next frame adds one and reloads 0.08.
            if (clickTime > 0) {
                clickTime -= Time.deltaTime;
            } else {
                clickTime = maxClicktime;
                // The limit is checked on every repeat, so holding stops silently at MaxWorker
                // without the tip that Add queues.
                if (UnitySingleton<CollectManager>.Instance.WorkerCount < UnitySingleton<CollectManager>.Instance.MaxWorker) {
                    ChangeCount(1);
                }
            }
        } else if (isSub) {
            if (clickTime > 0) {
                clickTime -= Time.deltaTime;
            } else {
                clickTime = maxClicktime;
                // Reads the count back from the shown text.
                if (int.Parse(countTxt.text) > 0) {
                    ChangeCount(-1);
                }
            }
        }
    }

    /// <summary>
    /// Shows the hired count saved for this worker and adds it back to CollectManager.WorkerCount,
    /// which ManorUi zeroes before the rows are built.
    /// </summary>
    public void InitWorker(string id) {
        workerId = id;
        nameTxt.text = CfgController.Instance.ReadWorkerCfg(workerId).Name;
        leftBtn.onClick.AddListener(() => {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            UnitySingleton<TipsTextManager>.Instance.InfoText = CfgController.Instance.ReadWorkerCfg(workerId).Item;
        });
        // A worker with no entry in workerData counts as zero hired.
        int count = 0;
        if (UnitySingleton<DataManager>.Instance.userData.workerData.ContainsKey(workerId)) {
            count = UnitySingleton<DataManager>.Instance.userData.workerData[workerId];
        }
        countTxt.text = count.ToString();
        UnitySingleton<CollectManager>.Instance.WorkerCount = UnitySingleton<CollectManager>.Instance.WorkerCount + count;
    }

    private void Add() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        if (UnitySingleton<CollectManager>.Instance.WorkerCount < UnitySingleton<CollectManager>.Instance.MaxWorker) {
            ChangeCount(1);
        } else {
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("工人数量已满,请建造更多的建筑.");
        }
    }

    private void Sub() {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        // Count never drops below zero.
        if (int.Parse(countTxt.text) > 0) {
            ChangeCount(-1);
        }
    }

    /// <summary>
    /// The saved worker data changes before WorkerCount, because its setter rebuilds the harvest
    /// preview from that data.
    /// </summary>
    private void ChangeCount(int step) {
        countTxt.text = (int.Parse(countTxt.text) + step).ToString();
        SetWorkerData();
        UnitySingleton<CollectManager>.Instance.WorkerCount = UnitySingleton<CollectManager>.Instance.WorkerCount + step;
        SendMessageCenter.SendMessage(E_MessageType.WorkerMessage);
    }

    private void SetWorkerData() {
        if (UnitySingleton<DataManager>.Instance.userData.workerData.ContainsKey(workerId)) {
            UnitySingleton<DataManager>.Instance.userData.workerData[workerId] = int.Parse(countTxt.text);
        } else {
            // The first hire of this worker adds its key and later steps overwrite it; the data is
            // saved on every step, so a held button saves about twelve times a second.
            UnitySingleton<DataManager>.Instance.userData.workerData.Add(workerId, int.Parse(countTxt.text));
        }
        UnitySingleton<DataManager>.Instance.SaveUserData();
    }

    private void AddDown(GameObject obj) {
        isAdd = true;
        // The first repeat waits a full interval, so a quick press is handled by the click alone.
        clickTime = maxClicktime;
    }
    private void AddUp(GameObject obj) {
        isAdd = false;
        clickTime = 0;
    }

    private void SubDown(GameObject obj) {
        isSub = true;
        clickTime = maxClicktime;
    }
    private void SubUp(GameObject obj) {
        isSub = false;
        clickTime = 0;
    }
}
