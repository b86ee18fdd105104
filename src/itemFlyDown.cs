using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A spent item ("-N") dropping below its place, index spacing several of them apart, then hiding.
/// </summary>
public class itemFlyDown : MonoBehaviour
{
    public Image sp;
    public Text text;
    public int index;
    public float timeShow = 1f;
    float timeLeft;

    public void Show()
    {
        transform.position = new Vector3(transform.position.x + 0.6f * (index - 1), transform.position.y, transform.position.z);
        timeLeft = timeShow;
    }

    void Update()
    {
        transform.Translate(new Vector3(0, -Time.deltaTime, 0), Space.World);
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
