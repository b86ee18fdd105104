using UnityEngine;

/// <summary>
/// Base for panels that act on the world object in MyObject.
/// </summary>
public class DisplayCanvas : MonoBehaviour
{
    public GameObject MyObject;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
