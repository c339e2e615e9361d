//墓地管理器
using UnityEngine;
using UnityEngine.UI;

public class Cemetery_script : MonoBehaviour
{
    public Transform Content;
    public TataGai_script ParentScript;
    public GameObject DeaRis_btn;
    public Button Exit_btn;
    void Start()
    {
        // Closing goes through the parent's CloseAnReset.
        Exit_btn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayEffectMusic("click");
            ParentScript.CloseAnReset();
        });
    }
    public void Show()
    {
        gameObject.SetActive(true);
        // One button per DeathRis entry, filled with the ID read back from the risker config.
        for (int i = 0; i < DataManager.Instance.userData.DeathRis.Count; i++)
        {
            GameObject dearis = Instantiate(DeaRis_btn);
            dearis.transform.parent = Content;
            dearis.transform.localScale = Vector3.one;
            dearis.GetComponent<Dearis_script>().SetData(Singleton<CfgController>.Instance.
                ReadRiskerCfg(DataManager.Instance.userData.DeathRis[i]).ID);
        }
    }
    /// <summary>
    /// Buttons are destroyed on disable, so each Show rebuilds the list without duplicates.
    /// </summary>
    private void OnDisable()
    {
        for (int i = 0; i < Content.childCount; i++)
        {
            Destroy(Content.GetChild(i).gameObject);
        }
    }
}
