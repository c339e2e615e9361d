/*
 * Saves and loads game state as JSON files under Application.persistentDataPath, using LitJson. It
 * handles user data, four point lists chosen by a code from 0 to 3, and the exit-scene data. Awake
 * builds the paths and loads user and exit data; Start then loads the four lists and sets the
 * matching Switch_script flags according to which files exist. Every save rewrites its whole file,
 * and user data is also written on disable and on destroy.
 */
using UnityEngine;
using System.IO;
using LitJson;
using System.Collections.Generic;
using System;

public class DataManager : UnitySingleton<DataManager>
{
    private string filePath;
    private string MapFilePath;
    private string PointPath;
    private string TerrPointPath;//贸易站
    private string TerrPath;//贸易站
    private string exitGDPath;//退出游戏界面道具位置

    /// <summary>
    /// LoadUserData replaces this with a new object, so anything holding parts of the old object
    /// keeps those old parts.
    /// </summary>
    public UserData userData = new UserData();
    public MapData MapData = new MapData();
    public MapData PointData = new MapData();
    public MapData TerrPointData = new MapData();
    public MapData TerrData = new MapData();
    public ExitGameData exitGameData = new ExitGameData();

    private void Awake()
    {
        // Paths are set first because every load and save below uses them.
        filePath = Application.persistentDataPath + "/UserData.json";
        MapFilePath = Application.persistentDataPath + "/UserMapData.json";
        PointPath = Application.persistentDataPath + "/UserPointData.json";
        TerrPointPath = Application.persistentDataPath + "/UserTerrPointData.json";
        TerrPath = Application.persistentDataPath + "/UserTerrData.json";
        exitGDPath= Application.persistentDataPath + "/ExitGameData.json";
        // Loading in Awake makes userData ready before CollectManager.Start reads the workers and
        // flags.
        LoadUserData();
        LoadExitGD();
    }

    void Start()
    {
        // List codes: 0 MapData, 1 PointData, 2 TerrPointData, 3 TerrData. Each call needs a
        // Switch_script instance.
        LoadMapData(0);
        LoadMapData(1);
        LoadMapData(2);
        LoadMapData(3);
    }

    private void OnDisable()
    {
        // Saved on both disable and destroy, so state reaches disk when the object is turned off
        // as well as when it is torn down.
        SaveUserData();
    }
    private void OnDestroy()
    {
        SaveUserData();
    }

    /// <summary>
    /// 为游戏运行时保存数据用
    /// </summary>
    public void SaveUserData()
    {
        // A missing file is seeded: item ids "1" to "53" at zero, level 2, and 20 of item "2".
        // These defaults also stay in memory.
        if (!File.Exists(filePath))
        {
            File.Create(filePath).Dispose();

            for (int i = 1; i <= 53; i++)
            {
                userData.packeageData.Add(i.ToString(), 0);
            }
            userData.level = 2;
            userData.packeageData["2"] = 20;//选中"晨曦粉"
        }
        //将数据保存到公共区域
        string data_public = JsonMapper.ToJson(userData);//转为Json数据
        // StreamWriter with only a path overwrites the file rather than appending, so the JSON
        // replaces the previous contents.
        StreamWriter sw = new StreamWriter(filePath);//将json数据写入数据
        sw.Write(data_public);
        sw.Close();
    }

    private void LoadUserData()
    {
        if (File.Exists(filePath))
        {
            StreamReader sr = new StreamReader(filePath);//读取存档数据
            string data = sr.ReadToEnd();
            sr.Close();
            userData = JsonMapper.ToObject<UserData>(data);//将json格式数据转为可用数据
            Debug.Log(filePath);
        }
        else
            SaveUserData();
    }

    /// <summary>
    /// MPT picks the list. The entry joins close, x and y with no separator, so close 1, x 2.5 and
    /// y 3 give "12.53". Codes outside 0 to 3 do nothing, and any exception is only logged.
    /// </summary>
    public void SaveMapData(int close,double x,double y,int MPT)
    {
        try
        {
            if (MPT == 0)
            {
                if (!System.IO.File.Exists(MapFilePath))
                {
                    // A new list is made only with a new file; otherwise the entry is appended to
                    // the list that LoadMapData read.
                    System.IO.File.Create(MapFilePath).Dispose();
                    this.MapData.pointDatas = new List<string>();
                }
                MapData.pointDatas.Add(close.ToString() + x.ToString() + y.ToString());
                // The whole list is rewritten on every call.
                string data = LitJson.JsonMapper.ToJson(this.MapData);//转为Json数据
                StreamWriter sw = new StreamWriter(MapFilePath);//将json数据写入数据
                sw.Write(data);
                sw.Close();
            }
            else if (MPT == 1)
            {
                if (!System.IO.File.Exists(PointPath))
                {
                    System.IO.File.Create(PointPath).Dispose();
                    this.PointData.pointDatas = new List<string>();
                }
                PointData.pointDatas.Add(close.ToString() + x.ToString() + y.ToString());
                string data = LitJson.JsonMapper.ToJson(this.PointData);//转为Json数据
                StreamWriter sw = new StreamWriter(PointPath);//将json数据写入数据
                sw.Write(data);
                sw.Close();
            }
            else if (MPT == 2)
            {
                if (!System.IO.File.Exists(TerrPointPath))
                {
                    System.IO.File.Create(TerrPointPath).Dispose();
                    this.TerrPointData.pointDatas = new List<string>();
                }
                TerrPointData.pointDatas.Add(close.ToString() + x.ToString() + y.ToString());
                string data = LitJson.JsonMapper.ToJson(this.TerrPointData);//转为Json数据
                StreamWriter sw = new StreamWriter(TerrPointPath);//将json数据写入数据
                sw.Write(data);
                sw.Close();
            }
            else if(MPT==3)
            {
                if (!System.IO.File.Exists(TerrPath))
                {
                    System.IO.File.Create(TerrPath).Dispose();
                    this.TerrData.pointDatas = new List<string>();
                }
                TerrData.pointDatas.Add(close.ToString() + x.ToString() + y.ToString());
                string data = LitJson.JsonMapper.ToJson(this.TerrData);//转为Json数据
                StreamWriter sw = new StreamWriter(TerrPath);//将json数据写入数据
                sw.Write(data);
                sw.Close();
            }
        }
        catch(Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void LoadMapData(int MPT)
    {
        // If the file exists it is loaded and the matching Switch_script flag is set true;
        // otherwise the flag is set false. Unknown codes change nothing.
        if (MPT == 1)
        {
            if (File.Exists(PointPath))
            {
                StreamReader sr = new StreamReader(PointPath);//读取存档数据
                string data = sr.ReadToEnd();
                sr.Close();
                PointData = JsonMapper.ToObject<MapData>(data);//将json格式数据转为可用数据
                UnitySingleton<Switch_script>.Instance.IsSavePoint = true;
            }
            else
                UnitySingleton<Switch_script>.Instance.IsSavePoint = false;

        }
        else if (MPT == 0)
        {
            if (File.Exists(MapFilePath))
            {
                StreamReader sr = new StreamReader(MapFilePath);//读取存档数据
                string data = sr.ReadToEnd();
                sr.Close();
                MapData = JsonMapper.ToObject<MapData>(data);//将json格式数据转为可用数据
                UnitySingleton<Switch_script>.Instance.IsSaveMap = true;
            }
            else
                UnitySingleton<Switch_script>.Instance.IsSaveMap = false;

        }
        else if (MPT == 2)
        {
            if (File.Exists(TerrPointPath))
            {
                StreamReader sr = new StreamReader(TerrPointPath);//读取存档数据
                string data = sr.ReadToEnd();
                sr.Close();
                TerrPointData = JsonMapper.ToObject<MapData>(data);//将json格式数据转为可用数据
                UnitySingleton<Switch_script>.Instance.IsSaveTerrPoint = true;
            }
            else
                UnitySingleton<Switch_script>.Instance.IsSaveTerrPoint = false;
        }
        else if(MPT==3)
        {
            if (File.Exists(TerrPath))
            {
                StreamReader sr = new StreamReader(TerrPath);//读取存档数据
                string data = sr.ReadToEnd();
                sr.Close();
                TerrData = JsonMapper.ToObject<MapData>(data);//将json格式数据转为可用数据
                UnitySingleton<Switch_script>.Instance.IsSaveTerr = true;
            }
            else
                UnitySingleton<Switch_script>.Instance.IsSaveTerr = false;
        }
    }

    /// <summary>
    /// 保存退出游戏场景道具位置
    /// </summary>
    public void SaveExitGD()
    {
        // The created file is empty but is overwritten straight away by the writer below.
        if (!System.IO.File.Exists(exitGDPath))
        {
            System.IO.File.Create(exitGDPath).Dispose();
        }
        string data = LitJson.JsonMapper.ToJson(this.exitGameData);
        StreamWriter sw = new StreamWriter(exitGDPath);
        sw.Write(data);
        sw.Close();
    }
    private void LoadExitGD()
    {
        // First launch writes the default exitGameData, so later loads always find a file.
        if (!File.Exists(exitGDPath))
        {
            SaveExitGD();
            return;
        }
        StreamReader sr = new StreamReader(exitGDPath);//读取存档数据
        string data = sr.ReadToEnd();
        sr.Close();
        exitGameData = JsonMapper.ToObject<ExitGameData>(data);//将json格式数据转为可用数据
    }
}
