/*
 * Moves along its local y by a random 0.5 to 1 each physics step and destroys itself once world z
 * reaches 3.
 */
using UnityEngine;

public class Rain_obj : MonoBehaviour
{

    void FixedUpdate()
    {
        transform.Translate(0, Random.Range(0.5f, 1.0f), 0);
        if (transform.position.z >= 3)
        {
            Destroy(gameObject);
        }
    }
}
