/*
 * Recycles thrown objects by name. Return deactivates an object and files it under its name; Get
 * reactivates the oldest entry with that name or loads the prefab from Resources/GamePrefabs. The
 * pool is static, shared by every instance, and cleared each time a component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//功能用来生成投掷物品
public class ObjectPool : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so it is null for callers that run before then.
    /// </summary>
    public static ObjectPool instance;
    private static Dictionary<string, ArrayList> pool = new Dictionary<string, ArrayList>();//创建对象池
    void OnEnable()
    {
        pool.Clear();//游戏启用后保持清空
    }

    void Start()
    {
        instance = this;
    }
    //把物体放入对象池
    public Object Return(GameObject o)
    {
        string name = o.name;
        if (!pool.ContainsKey(name))//如果对象池中没有同名物体则创建对象池
        {
            pool[name] = new ArrayList() {o };
        }
        else
            pool[name].Add(o);
        o.SetActive(false);//隐藏物体
        return o;
    }
    //生成物体
    public Object Get(string prefabName, Vector3 position, Quaternion quaternion)
    {
        // Unity names instantiated copies prefab name + "(Clone)" and Return files objects by
        // their current name, so an object that has been renamed is never found here.
        string name = prefabName + "(Clone)";
        Object result;
        if (pool.ContainsKey(name) && pool[name].Count > 0)//如果分配池中含有同名物体且物体数大于0
        {
            ArrayList temp = pool[name];
            result = temp[0] as Object;
            // The first entry returned is the first one reused.
            temp.RemoveAt(0);
            (result as GameObject).SetActive(true);
            (result as GameObject).transform.position = position;
            (result as GameObject).transform.rotation = quaternion;
        }
        else//否则创建新物体
        {
            // A prefab missing from Resources makes Load return null, and Instantiate then fails.
            result = Instantiate(Resources.Load("GamePrefabs/" + prefabName), position, quaternion);
        }
        return result;
    }
}
