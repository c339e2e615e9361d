using UnityEngine;

/// <summary>
/// The root objects each scene must contain (the engine's scene files are not written): StartScene
/// starts the game, the map scenes hold the map root, its builder and the following camera.
/// </summary>
public static class Scenes
{
    public static void Build(string name)
    {
        switch (name)
        {
            case "StartScene":
                new GameObject("GameStart").AddComponent<GameStart>();
                // Switch_script is kept across scenes once made, so a return to StartScene does not
                // make a second one.
                if (Object.FindObjectOfType<Switch_script>() == null)
                {
                    Switch_script switchScript = new GameObject("Switch_script").AddComponent<Switch_script>();
                    switchScript.Bttle_obj = Resources.Load<GameObject>("UiPrefabs/BttleRecord");
                }
                break;
            case "FieldScene":
            case "TerritoryScene":
                GameObject mapObjs = new GameObject("Map_objs");
                new GameObject("MapIns").AddComponent<MapIns_script>().Map_objs = mapObjs.transform;
                GameObject camera = new GameObject("Main Camera");
                camera.transform.position = new Vector3(0, 0, -30);
                camera.AddComponent<Camera>();
                CameraFollow_script follow = camera.AddComponent<CameraFollow_script>();
                follow.Rain_obj = Resources.Load<GameObject>("MapPrefabs/Rain_obj");
                follow.Clound_obj = Resources.Load<GameObject>("MapPrefabs/Clound_obj");
                break;
            default:
                break;
        }
    }
}
