/*
 * Keeps an Image at five times its sprite's native size, destroys its object when disabled if
 * IsDes is set, and offers calls that stop the Animator, resize the BoxCollider2D or set the
 * Animator's Status float.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimaDes_script : MonoBehaviour
{
    private Image image;
    public bool IsDes = true;

    private void Start()
    {
        if (gameObject.GetComponent<Image>() != null)
        {
            image = gameObject.GetComponent<Image>();
        }
    }
    private void Update()
    {
        if (image!=null)
        {
            // Resetting to native size first keeps the scale from compounding each frame, so a
            // 100×40 sprite stays at 500×200.
            image.SetNativeSize();
            transform.GetComponent<RectTransform>().sizeDelta *= 5.0f;
        }
    }
    private void OnDisable()
    {
        if (IsDes)
        {
            Destroy(gameObject);
        }
    }
    public void Des()
    {
        Destroy(gameObject);
    }

    public void DesAnima()
    {
        gameObject.GetComponent<Animator>().enabled=false;
        gameObject.GetComponent<BoxCollider2D>().size = new Vector2(2.5f+ UnitySingleton<Switch_script>.Instance.Explore, 2.5f+ UnitySingleton<Switch_script>.Instance.Explore);
    }
    public void ReZero()
    {
        gameObject.GetComponent<Animator>().SetFloat("Status", 0.0f);
    }
    public void Death2()
    {
        gameObject.GetComponent<Animator>().SetFloat("Status", 1.0f);
    }
    public void gameStatic()
    {
        gameObject.SetActive(false);
    }
}
