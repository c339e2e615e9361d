using UnityEngine;

/// <summary>
/// Child lookups and clean-up shared by the UI scripts.
/// </summary>
public static class GameTool
{
    /// <summary>
    /// A name or path below goParent; when transform.Find misses, the children are searched depth
    /// first. Null if nothing matches.
    /// </summary>
    public static Transform FindTheChild(GameObject goParent, string childName)
    {
        Transform child = goParent.transform.Find(childName);
        for (int i = 0; child == null && i < goParent.transform.childCount; i++)
        {
            child = FindTheChild(goParent.transform.GetChild(i).gameObject, childName);
        }
        return child;
    }

    public static T GetTheChildComponent<T>(GameObject goParent, string childName) where T : Component
    {
        return FindTheChild(goParent, childName).GetComponent<T>();
    }

    public static void RemoveAllChild(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    public static void ClearMemory()
    {
        System.GC.Collect();
    }
}
