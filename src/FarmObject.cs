using UnityEngine;

public class FarmObject : MonoBehaviour
{

    public Vector3 currentPos;
    public bool isEffect;
    public int priceSell;
    public string nameSell;
    public int Index;
    public bool isDrag { get; set; }
    public bool isCan { get; set; }
    public float timeComplete { get; set; }
    public int stage { get; set; }
    public string para { get; set; }

    /// <summary>
    /// While dragged, an object may stand only where its tap collider overlaps no other object's
    /// footprint (child 0, switched off during its own drag). Pets have no footprint.
    /// </summary>
    void LateUpdate()
    {
        if (isDrag && transform.childCount > 0 && transform.GetChild(0).GetComponent<PolygonCollider2D>() != null)
        {
            isCan = !GetComponent<BoxCollider2D>().IsTouchingLayers(1 << transform.GetChild(0).gameObject.layer);
        }
    }
}
