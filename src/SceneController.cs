using System;
using System.Collections;
using GameCore;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene behind LoadingUi; the load runs as a coroutine on the kept CoroutineController.
/// </summary>
public class SceneController : Singleton<SceneController>
{
    public void LoadSceneAsync(string name, Action callback = null)
    {
        UiManager.Instance.ShowUI(E_UIID.LoadingUi);
        CoroutineController.Instance.StartCoroutine(LoadScene(name, callback));
    }

    private IEnumerator LoadScene(string name, Action callback)
    {
        yield return SceneManager.LoadSceneAsync(name);
        UiManager.Instance.HideSingleUI(E_UIID.LoadingUi);
        callback?.Invoke();
    }
}
