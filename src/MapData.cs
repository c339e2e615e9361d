/*
 * Plain data types: MapData holds point strings, MapPointData holds X, Y and Close (default 1),
 * and TasksType holds empty Courier and Collect id lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MapData
{
    public List<string> pointDatas;     
}
public class MapPointData
{
    
    public double X;            
    public double Y;           
    public int Close = 1;   //解锁情况
}
public class TasksType
{
    public TasksType()
    {
        Courier = new List<string>();
        Collect = new List<string>();
    }
    public List<string> Courier;
    public List<string> Collect;
}
