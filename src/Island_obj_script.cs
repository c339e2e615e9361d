/*
 * Loads all sprites under Resources Sprites/Items/Islands in Awake and shows a random one at
 * Start.
 */
using UnityEngine;

public class Island_obj_script : MonoBehaviour
{
    private Sprite[] sprites;

    private void Awake()
    {
        sprites = Resources.LoadAll<Sprite>("Sprites/Items/Islands");
    }

    private void Start()
    {
        gameObject.GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
    }    
}
