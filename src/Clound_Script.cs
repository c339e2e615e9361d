/*
 * Drifts a cloud at a constant random velocity of up to 0.01 units per axis each physics tick,
 * with random 3-5 scaling, and destroys it after 10 seconds.
 */
using UnityEngine;

public class Clound_Script : MonoBehaviour
{
    /// <summary>
    /// X方向移动速度
    /// </summary>
    private float MoveX;
    /// <summary>
    /// Y方向移动速度
    /// </summary>
    private float MoveY;



    private void Start()
    {
        MoveX = Random.Range(-0.01f,0.01f);
        MoveY = Random.Range(-0.01f, 0.01f);
        transform.localScale = new Vector2(Random.Range(3f, 5f), Random.Range(3f, 5f));
        Invoke("Decade", 10);
    }

    private void FixedUpdate()
    {
        transform.Translate(MoveX, MoveY, 0);
    }

    private void Decade()
    {
        Destroy(gameObject);
    }
}
