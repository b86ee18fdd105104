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
}
