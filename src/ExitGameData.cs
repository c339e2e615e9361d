/*
 * Holds a scene type, the IsFrighting flag, PX and PY values and bag items.
 */
using System.Collections.Generic;
public class ExitGameData
{
    public SceneType sceneType { get; set; }

    //是否判断场景交换
    public bool IsFrighting { get; set; }

    public double PX { get; set; }

    public double PY { get; set; }

    public List<BagItem> Bagitemes { get; set; }

}
