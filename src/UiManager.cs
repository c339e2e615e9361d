using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    /// <summary>
    /// Shows and hides the UI screens. Awake instantiates UiPrefabs/MainCanvas, kept across scenes;
    /// each screen is instantiated from UiPrefabs/&lt;id&gt; on first show and parented under
    /// NormalUIRoot or KeepAboveUIRoot as its uiType says.
    /// </summary>
    public class UiManager : UnitySingleton<UiManager>
    {
        private Transform normalUIRoot;
        private Transform keepAboveUIRoot;
        private Dictionary<E_UIID, BaseUi> dicUi = new Dictionary<E_UIID, BaseUi>();
        /// <summary>
        /// The last screen shown, saved as the next one's beforeUiId.
        /// </summary>
        private E_UIID lastUiId;

        private void Awake()
        {
            GameObject canvas = Instantiate(Resources.Load<GameObject>("UiPrefabs/MainCanvas"));
            DontDestroyOnLoad(canvas);
            normalUIRoot = canvas.transform.Find("NormalUIRoot");
            keepAboveUIRoot = canvas.transform.Find("KeepAboveUIRoot");
        }

        /// <summary>
        /// Synchronous: on return the screen exists, is active and parented. Showing a screen that is
        /// already shown does nothing. isSaveBeforeUiId saves the last shown screen as the one
        /// ToBackClick returns to; page changes pass false because they slide back themselves.
        /// </summary>
        public void ShowUI(E_UIID uiId, bool isSaveBeforeUiId = true)
        {
            BaseUi ui;
            if (dicUi.TryGetValue(uiId, out ui))
            {
                if (ui.gameObject.activeSelf)
                {
                    return;
                }
                ui.gameObject.SetActive(true);
            }
            else
            {
                // Instantiated active at the scene root, so the screen's Awake can find its own
                // children by name; uiType is known only after Awake.
                ui = Instantiate(Resources.Load<GameObject>("UiPrefabs/" + uiId)).GetComponent<BaseUi>();
                ui.transform.SetParent(ui.uiType.UiRootType == E_UiRootType.KeepAbove ? keepAboveUIRoot : normalUIRoot, false);
                dicUi.Add(uiId, ui);
            }
            if (isSaveBeforeUiId)
            {
                ui.beforeUiId = lastUiId;
            }
            lastUiId = uiId;
            if (ui.uiType.ShowUiMode == E_ShowUIMode.HideOther)
            {
                foreach (E_UIID other in new List<E_UIID>(dicUi.Keys))
                {
                    if (other != uiId)
                    {
                        HideSingleUI(other);
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates the screen, so its OnDisable runs. NoDestroy and Delay screens are kept for the
        /// next show (the Delay ones reset themselves on disable for reuse); ImmidiatelyDestroy
        /// screens are destroyed and built anew. Hiding a screen that is not shown does nothing.
        /// </summary>
        public void HideSingleUI(E_UIID uiId)
        {
            BaseUi ui;
            if (!dicUi.TryGetValue(uiId, out ui) || !ui.gameObject.activeSelf)
            {
                return;
            }
            ui.gameObject.SetActive(false);
            if (ui.uiType.destroyType == E_DestroyType.ImmidiatelyDestroy)
            {
                Destroy(ui.gameObject);
                dicUi.Remove(uiId);
            }
        }
    }
}
