/// <summary>
/// UI screens; each name is also its prefab name under UiPrefabs. Null is "no screen".
/// </summary>
public enum E_UIID
{
    Null,
    MainUi,
    RecordUi,
    StoryLine_obj,
    TataGaiView,
    RandomEventUi,
    ExpeditionUi,
    FiledUI_obj,
    StartUi,
    TerrUI_obj,
    InfoUi,
    MakeUi,
    BuildUi,
    DiamondUi,
    ManorUi,
    ShopUi,
    TalentUi,
    TerritoryUi,
    TipsUi,
    TrainUi,
    LogoUi,
    LoadingUi
}

public enum E_ShowUIMode
{
    DoNothing,
    HideOther
}

public enum E_UiRootType
{
    Normal,
    KeepAbove
}

public enum E_Audio
{
    NotPlay,
    Play
}

public enum E_DestroyType
{
    NoDestroy,
    Delay,
    ImmidiatelyDestroy
}

public enum E_MessageType
{
    TipsMessage,
    RecordMessage,
    RefreshWarehouse,
    RefreshBuildingList,
    RandomEventMessage,
    WorkerMessage,
    AutoCollectMessage
}

public enum E_RandomEventType
{
    Talent,
    Exchange,
    Probability
}

/// <summary>
/// Saved as a number in ExitGameData.json, so the values must not change.
/// </summary>
public enum SceneType
{
    Null = 0,
    Field = 1,
    Terr = 2
}

/// <summary>
/// Event point kinds; EventPointCfg.BuiType names one, and the room object is named after it.
/// </summary>
public enum BuiType
{
    Null,
    AirForce,
    AlloyBox,
    Alpha,
    BBirdArda,
    BPiranhas,
    Barracks,
    Basement,
    BigPirates,
    Bird,
    Birth,
    BlackAndWhite,
    Bushes,
    CaptainPoint,
    Caves,
    Caves2,
    Cemetery,
    ChungPoint,
    CloundCool,
    Core,
    Corner,
    Corps,
    CorrForest,
    DarkCaves,
    DeepForest,
    DenseForest,
    Deserting,
    DiffusePoint,
    DogPack,
    DragonGuards,
    DragonNest,
    DragonSword,
    DragonTower,
    Elite,
    EscortSquad,
    Fine,
    FireStore,
    FloBus,
    FlyPoint,
    ForbiddenLand,
    Forests,
    Ghost,
    Goid,
    GroundTroops,
    Grudge,
    GuardsSquad,
    Humanoid,
    InterE,
    Interference,
    Iron,
    KingRuins,
    Lair,
    LanT,
    LeatherPoint,
    LeftClick,
    Lords,
    Lost,
    Mirage,
    Model,
    MouseNest,
    Musical,
    OnKingRuins,
    Patrols,
    Piranhas,
    Puppet,
    Quarry,
    Rider,
    Room,
    Ruins,
    SBirdArea,
    SandCave,
    Scientists,
    SeaMonNest,
    SeeAlso,
    SentryPosts,
    Shallow,
    ShipWreck,
    ShirenPoint,
    Shops,
    SkullRider,
    SkullSummit,
    Special,
    SpiderWeb,
    Springs,
    Start,
    SwampForest,
    Treasure,
    Vanguard,
    ViceCaptain,
    Villages,
    Wolves,
    WoodLand,
    YoungDragon
}
