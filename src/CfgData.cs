/// <summary>
/// Plain row types whose public fields LitJson fills by matching JSON keys to field names; each
/// instance is one row of a config table, here a branch task.
/// </summary>
public class BranchTasksCfg
{
    public string ID;
    public string Name;
    public string Type;
    /// <summary>
    /// LitJson matches this name exactly as spelled, so the JSON key must use the same spelling.
    /// </summary>
    public string Condtitons;
    public string MissionProps;
    public string Description;
    public string Compensation;
}

public class BuildCfg
{
    public string Id;
    public string Name;
    public string Info;
    public string Input;
    public string NeedBuild;
    public int Level;
    public string BuildingTips;
}

public class EventPointCfg
{
    public string ID;
    public string BuiType;
    public string PointName;
    public string PointText;
    public string MonIDs;
    public int Send;
    public string ClearText;
    public string ClearItem;
    public string RestrictionItem;
    public string Falling;
}

public class FiledMap_2
{
    public int Close;
    public string Name;
    public string Text;
    /// <summary>
    /// Holds the map as an array of strings, read straight from a JSON array.
    /// </summary>
    public string[] Map;
}

public class ItemCfg
{
    public string Id;
    public string Name;
    public string Info;
    public int Price;
    public string MadeOf;
    public int Level;
    public string UpLevel;
    public string Exchange;
}

public class LoadingTipsCfg
{
    public string ID;
    public string Value;
}

public class ManorCfg
{
    public string Id;
    public string Name;
    public string ManorCount;
}

public class MonsterCfg
{
    public string ID;
    public string Name;
    public int HP;
    public int CD;
    /// <summary>
    /// ATK is a double here but an int in RiskerCfg, and CD is the reverse, so the JSON values must
    /// fit each class's own types.
    /// </summary>
    public double ATK;
    public string Falling;
    public string AglPre;
    public string AddEffect;
    public string Description;
    public string SkillName;
}

public class RiskerCfg
{
    public string ID;
    public string Name;
    public string SkillName;
    public int HP;
    /// <summary>
    /// Fractional cooldowns are allowed for this class, unlike MonsterCfg.CD, which is an int.
    /// </summary>
    public double CD;
    public int ATK;
    public string AddEffect;
    public string Cost;
    public string LevelUpId;
    public string Item;
    public string AddEffect_2;
    public string ReItem;
    public string BurialItem;
    /// <summary>
    /// Kept as a string like the other id fields, even though it names an index.
    /// </summary>
    public string IconIndex;
}

public class ScriptCfg
{
    public string ID;
    public int Chapter;
    public int Section;
    public string Title;
    public string Contents;
    public string Target;
    public string TargetID;
}

public class TalentCfg
{
    public string Id;
    public string Name;
    public string Item;
    public string AfterId;
    public int Level;
    public int Price;
}

public class TipsCfg
{
    public string ID;
    public string Text;
}

public class WorkerCfg
{
    public string Id;
    public string Name;
    public string Item;
    public string Output;
    public string Input;
    public int Level;
    public string NeedBuildId;
}
