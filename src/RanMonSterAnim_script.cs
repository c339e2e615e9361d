/*
 * Passes each TataGai call straight on to the Debris_script assigned to debris_.
 */
using UnityEngine;

public class RanMonSterAnim_script : MonoBehaviour
{
    public Debris_script debris_;
    public void TataGai()
    {
        debris_.TataGai();
    }
}
