/*
 * Only holds a reference to an Image for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxGUI : MonoBehaviour
{
    public Image sp;
}
