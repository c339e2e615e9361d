/*
 * Shows one manor entry as a name and a count; Init fills the two texts that Awake found.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManorItemScript : MonoBehaviour {
    private Text nameTxt;
    private Text countTxt;

    private void Awake() {
        nameTxt = transform.Find("ItemName").GetComponent<Text>();
        countTxt = transform.Find("ItemCount").GetComponent<Text>();
    }

    private void Start() {

    }

    private void Update() {

    }

    /// <summary>
    /// The count is shown with a plain ToString.
    /// </summary>
    public void Init(string name, int count) {
        nameTxt.text = name;
        countTxt.text = count.ToString();
    }
}
