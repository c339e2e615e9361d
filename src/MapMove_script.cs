/*
 * Moves the map player one cell per W/A/S/D press or ClickMove call. ClickMove rejects a direction
 * when Astrict finds the player at the MaxX/MaxY bound or when IsFrighting is set. Move then
 * rotates the sprite, shows that direction's MoveIcon_script arrow and tweens one unit over 0.1 s
 * with DOTween. It also charges food, clears couriers at the target cell, and locks further moves
 * until the arrow calls ReMoveCD. Start picks a sprite by bag size, remembers the spawn point as
 * RePoint and restores a saved position when continuing a game.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// MapMove_script
/// </summary>
public class MapMove_script : MonoBehaviour
{
    /// <summary>
    /// Direction arrows; each receives this script in PlayAnima and unlocks movement in EndAnima.
    /// </summary>
    public MoveIcon_script MoveUp, MoveDown, MoveLeft, MoveRight;
    /// <summary>
    /// SetSprite indexes this array from 0 to 7, so the largest bag sizes need at least eight
    /// sprites.
    /// </summary>
    public Sprite[] sprites;

    /// <summary>
    /// Spawn position captured in Start; a move onto it does not starve the player even when food
    /// is at -5 or below.
    /// </summary>
    Vector2 RePoint;
    /// <summary>
    /// 移动限制
    /// </summary>
    public float MaxX { get; set; }
    /// <summary>
    /// Both stay 0 from Awake until MapIns_script.InsBG_obj sets them; with 0 bounds, Up is blocked
    /// at y ≥ 0 and Right at x ≥ -1.
    /// </summary>
    public float MaxY { get; set; }
    /// <summary>
    /// 移动冷却
    /// </summary>    
    bool MoveCd;
    private void Awake()
    {
        MaxX = MaxY = 0;
        // MoveCd starts true so that the first press can move.
        MoveCd = true;
    }

    private void Start()
    {
        // RePoint is recorded before ContinueExit, so a restored saved position never becomes the
        // starvation-free point.
        SetSprite(UnitySingleton<Switch_script>.Instance.BagROM, sprites);
        RePoint = transform.position;

        ContinueExit();

    }
    private void Update()
    {
        KeyCheck();
    }
    /// <summary>
    /// 按键检测
    /// </summary>
    void KeyCheck()
    {

        // Only one key is handled per frame, in W, S, A, D priority, and only on the press frame,
        // so holding a key does not repeat moves.
        if (Input.GetKeyDown(KeyCode.W))
        {
            ClickMove(Direction.Up);
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            ClickMove(Direction.Down);
        }
        else if (Input.GetKeyDown(KeyCode.A))
        {
            ClickMove(Direction.Left);
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            ClickMove(Direction.Right);
        }
    }
    /// <summary>
    /// 检测边界
    /// </summary>
    /// <param name="Point"></param>
    /// <param name="dir"></param>
    /// <returns></returns>
    bool Astrict(float Point, Direction dir)
    {
        // Returns false when the next step would leave the grid. With 3 rows, MaxY is 1.5 and
        // cells lie at y 1.5, 0.5 and -0.5: Up stops at 1.5, and Down stops at -0.5 because -1.5 +
        // 1 = -0.5. Left and Right use -MaxX and MaxX - 1 the same way.
        switch (dir)
        {
            case Direction.Up:
                if (Point >= MaxY) { return false; }
                else { return true; }
            case Direction.Down:
                if (Point <= -MaxY + 1) { return false; }
                else { return true; }
            case Direction.Left:
                if (Point <= -MaxX) { return false; }
                else { return true; }
            case Direction.Right:
                if (Point >= MaxX - 1) { return false; }
                else { return true; }
        }
        // Reached only by values outside the four named directions, which then pass.
        return true;
    }
    /// <summary>
    /// 点击移动
    /// </summary>
    public void ClickMove(Direction dir)
    {
        switch (dir)
        {
            case Direction.Up:
                // Every direction is refused while IsFrighting is set by a dialog, a defeat or a tip
                // window.
                if (Astrict(transform.position.y, Direction.Up) && !UnitySingleton<Switch_script>.Instance.IsFrighting)
                    Move(Direction.Up);
                break;
            case Direction.Down:
                if (Astrict(transform.position.y, Direction.Down) && !UnitySingleton<Switch_script>.Instance.IsFrighting)
                    Move(Direction.Down);
                break;
            case Direction.Left:
                if (Astrict(transform.position.x, Direction.Left) && !UnitySingleton<Switch_script>.Instance.IsFrighting)
                    Move(Direction.Left);
                break;
            case Direction.Right:
                if (Astrict(transform.position.x, Direction.Right) && !UnitySingleton<Switch_script>.Instance.IsFrighting)
                    Move(Direction.Right);
                break;
        }
    }
    /// <summary>
    /// 使用地块消耗少量食物
    /// </summary>
    void ConsumeDriedFish(Vector2 thisPoint)
    {
        if (UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            return;
        }



        // Food is bag item "4"; each move subtracts FoodConVal from its amount and from BagRAM,
        // clamping BagRAM at 0.
        int fishIndex = UnitySingleton<Switch_script>.Instance.FindBagItemIndex("4");
        if (fishIndex != -1)
        {
            UnitySingleton<Switch_script>.Instance.BagItemes[fishIndex].Amount -= UnitySingleton<Switch_script>.Instance.FoodConVal;
            UnitySingleton<Switch_script>.Instance.BagRAM -= UnitySingleton<Switch_script>.Instance.FoodConVal;
            UnitySingleton<Switch_script>.Instance.BagRAM = UnitySingleton<Switch_script>.Instance.BagRAM < 0 ? 0 : UnitySingleton<Switch_script>.Instance.BagRAM;
            // The amount may go negative, and death comes once it reaches -5 or below unless the
            // move lands on RePoint. For example, with FoodConVal 1 and a start of 0, the fifth
            // move kills. The item is removed from the bag before the defeat view opens.
            if (UnitySingleton<Switch_script>.Instance.BagItemes[fishIndex].Amount <= -5 && thisPoint != RePoint)
            {
                UnitySingleton<Switch_script>.Instance.IsFrighting = true;
                UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.TataGaiView, true);
                UnitySingleton<Switch_script>.Instance.BagItemes.RemoveAt(fishIndex);
                GameObject.Find("NormalUIRoot/TataGaiView(Clone)").GetComponent<TataGai_script>().FrightDefeat($"你饿死了。\n");
            }
        }
        else
        {
            // With no food item at all, any expedition move, even one onto RePoint, shows the
            // defeat view.
            UnitySingleton<Switch_script>.Instance.IsFrighting = true;
            UnitySingleton<GameCore.UiManager>.Instance.ShowUI(E_UIID.TataGaiView, true);
            GameObject.Find("NormalUIRoot/TataGaiView(Clone)").GetComponent<TataGai_script>().FrightDefeat($"你饿死了。\n");
        }
    }

    /// <summary>
    /// 设置角色按背包大小
    /// </summary>
    /// <param name="bagROM"></param>
    void SetSprite(float bagROM, Sprite[] sprites)
    {
        // Matches exact bag sizes only, so any other value, such as 20, leaves the current sprite
        // unchanged; 15 and 25 share sprite 0, and 135 and 200 share sprite 7.
        switch (bagROM)
        {
            case 15:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[0];
                break;
            case 25:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[0];
                break;
            case 35:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[1];
                break;
            case 45:
            case 55:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[2];
                break;
            case 65:
            case 75:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[3];
                break;
            case 85:
            case 95:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[4];
                break;
            case 105:
            case 115:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[5];
                break;
            case 125:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[6];
                break;
            case 135:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[7];
                break;
            case 200:
                gameObject.GetComponent<SpriteRenderer>().sprite = sprites[7];
                break;
        }
    }
    void Move(Direction dir)
    {
        // Presses are dropped while MoveCd is false; a move clears it, and only ReMoveCD sets it
        // again.
        if (MoveCd)
        {
            // thisPoint is the target cell, computed before the 0.1 s tween finishes, so the food
            // and courier checks use the destination rather than the current position.
            Vector2 thisPoint = transform.position;
            switch (dir)
            {
                case Direction.Up:
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    MoveUp.PlayAnima(this);
                    thisPoint.y = transform.position.y + 1;
                    transform.DOMoveY(transform.position.y + 1, .1f, false);
                    break;
                case Direction.Down:
                    transform.rotation = Quaternion.Euler(0, 0, 180);
                    MoveDown.PlayAnima(this);
                    thisPoint.y = transform.position.y - 1;
                    transform.DOMoveY(transform.position.y - 1, .1f, false);
                    break;
                case Direction.Left:
                    transform.rotation = Quaternion.Euler(0, 0, 90);
                    MoveLeft.PlayAnima(this);
                    thisPoint.x = transform.position.x - 1;
                    transform.DOMoveX(transform.position.x - 1, .1f, false);
                    break;
                case Direction.Right:
                    transform.rotation = Quaternion.Euler(0, 0, 270);
                    MoveRight.PlayAnima(this);
                    thisPoint.x = transform.position.x + 1;
                    transform.DOMoveX(transform.position.x + 1, .1f, false);
                    break;
            }
            ConsumeDriedFish(thisPoint);

            UnitySingleton<SlideQuests>.Instance.ClearCourier(thisPoint);

            MoveCd = false;
        }
    }

    /// <summary>
    /// 移动CD恢复方法
    /// </summary>
    public void ReMoveCD()
    {
        MoveCd = true;
    }

    /// <summary>
    /// 继续游戏时恢复退出时的位置
    /// </summary>
    void ContinueExit()
    {
        if (UnitySingleton<DataManager>.Instance.exitGameData.sceneType != SceneType.Null)
        {
            // Saved PX and PY are cast to float and applied directly, without passing through
            // Astrict.
            transform.position = new Vector2((float)UnitySingleton<DataManager>.Instance.exitGameData.PX, (float)UnitySingleton<DataManager>.Instance.exitGameData.PY);
        }
    }
}

public enum Direction
{
    Up,
    Down,
    Left,
    Right

}
