using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An earned item flying from where it was shown to its target (store, level, gold or diamond, as
/// GameController.InitItemFly sets), then hiding.
/// </summary>
public class itemFly : MonoBehaviour
{
    public Transform target, store, level, gold, diamond;
    public Image image;
    public Text text;
    public float speed = 10f;

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        if (transform.position == target.position)
        {
            gameObject.SetActive(false);
        }
    }
}
