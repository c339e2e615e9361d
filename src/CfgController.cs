/*
 * Loads the JSON config tables from Resources into dictionaries keyed by id and serves lookups
 * into them. LoadAllCfg must run before any Read method, because every dictionary stays null until
 * then. Each Read method returns null for an id that is not in its table. After loading,
 * LoadAllCfg also reads the user's PotionID, so DataManager's userData must already be set up.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class CfgController : Singleton<CfgController>
{
    public Dictionary<string, ItemCfg> dicItem;
    public Dictionary<string, BuildCfg> dicBuild;
    public Dictionary<string, WorkerCfg> dicWorker;
    public Dictionary<string, TalentCfg> dicTalent;
    public Dictionary<string, RiskerCfg> dicRisker;
    public Dictionary<string, ManorCfg> dicManor;
    public Dictionary<string, MonsterCfg> dicMonster;
    public Dictionary<string, BranchTasksCfg> dicBranchTasks;
    public Dictionary<string, EventPointCfg> dicEventPoint;
    public Dictionary<string, FiledMap_2> dicFiledMap_2;
    /// <summary>
    /// Uses the same FiledMap_2 row type as dicFiledMap_2, but it is filled from the TerrCfg table.
    /// </summary>
    public Dictionary<string, FiledMap_2> dicTerrMap;
    public Dictionary<string, ScriptCfg> dicScript;
    public Dictionary<string, LoadingTipsCfg> dicLoadingTips;

    public void LoadAllCfg()
    {
        LoadCfgFromJson("ItemCfg", out dicItem);
        LoadCfgFromJson("BuildCfg", out dicBuild);
        LoadCfgFromJson("WorkerCfg", out dicWorker);
        LoadCfgFromJson("TalentCfg", out dicTalent);
        LoadCfgFromJson("RiskerCfg", out dicRisker);
        LoadCfgFromJson("ManorCfg", out dicManor);
        LoadCfgFromJson("MonsterCfg", out dicMonster);
        LoadCfgFromJson("BranchTasksCfg", out dicBranchTasks);
        LoadCfgFromJson("EventPointCfg", out dicEventPoint);
        LoadCfgFromJson("FiledMap_2Cfg", out dicFiledMap_2);
        LoadCfgFromJson("TerrCfg", out dicTerrMap);
        LoadCfgFromJson("ScriptCfg", out dicScript);
        LoadCfgFromJson("LoadingTipsCfg", out dicLoadingTips);
        // This runs after all tables are loaded; the user data must already be set up by then.
        if (UnitySingleton<DataManager>.Instance.userData.PotionID == "103")
            UnitySingleton<Switch_script>.Instance.WhitePotion();

    }

    /// <summary>
    /// Returns null for an unknown id. It throws if LoadAllCfg has not run, since dicItem is still
    /// null, or if id is null, since Dictionary rejects null keys. The Read methods below follow
    /// the same pattern for their own tables.
    /// </summary>
    public ItemCfg ReadItemCfg(string id)
    {
        if (dicItem.ContainsKey(id))
        {
            return dicItem[id];
        }

        return null;
    }

    public BuildCfg ReadBuildCfg(string id)
    {
        if (dicBuild.ContainsKey(id))
        {
            return dicBuild[id];
        }

        return null;
    }
    public WorkerCfg ReadWorkerCfg(string id)
    {
        if (dicWorker.ContainsKey(id))
        {
            return dicWorker[id];
        }

        return null;
    }
    public TalentCfg ReadTalentCfg(string id)
    {
        if (dicTalent.ContainsKey(id))
        {
            return dicTalent[id];
        }

        return null;
    }
    public RiskerCfg ReadRiskerCfg(string id)
    {
        if (dicRisker.ContainsKey(id))
        {
            return dicRisker[id];
        }

        return null;
    }
    public ManorCfg ReadManorCfg(string id)
    {
        if (dicManor.ContainsKey(id))
        {
            return dicManor[id];
        }

        return null;
    }
    public MonsterCfg ReadMonster(string id)
    {
        if (dicMonster.ContainsKey(id))
        {
            return dicMonster[id];
        }

        return null;
    }
    public BranchTasksCfg ReadBranchTask(string id)
    {
        if (dicBranchTasks.ContainsKey(id))
        {
            return dicBranchTasks[id];
        }

        return null;
    }
    public EventPointCfg ReadEventPoint(string id)
    {
        if (dicEventPoint.ContainsKey(id))
        {
            return dicEventPoint[id];
        }

        return null;
    }
    public FiledMap_2 ReadFiledMap_2(string id)
    {
        if (dicFiledMap_2.ContainsKey(id))
        {
            return dicFiledMap_2[id];
        }

        return null;
    }
    public FiledMap_2 ReadTerrMap(string id)
    {
        if (dicTerrMap.ContainsKey(id))
        {
            return dicTerrMap[id];
        }

        return null;
    }
    public ScriptCfg ReadScript(string id)
    {
        if (dicScript.ContainsKey(id))
        {
            return dicScript[id];
        }

        return null;
    }
    public LoadingTipsCfg ReadLoadingTips(string id)
    {
        if (dicLoadingTips.ContainsKey(id))
        {
            return dicLoadingTips[id];
        }

        return null;
    }

    /// <summary>
    /// Example: name "ItemCfg" loads the text asset at Resources/JsonCfg/ItemCfg; if it is missing,
    /// the cast yields null and reading .text throws.
    /// </summary>
    private void LoadCfgFromJson<T, U>(string name, out Dictionary<T, U> dicCfg)
    {

        TextAsset textAsset = Resources.Load("JsonCfg/" + name) as TextAsset;
        string cfgContent = textAsset.text;
        // The JSON must be one object whose keys are the ids and whose values carry fields named
        // like U's public fields.
        dicCfg = JsonMapper.ToObject<Dictionary<T, U>>(cfgContent);

    }

}
