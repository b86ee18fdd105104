using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One requirement slot on the quest board: needed count, owned count and icon.
/// </summary>
public class DisplayComponentBoardQuest : MonoBehaviour
{
    public Text requireText;
    public Text instoreText;
    public Image image;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
