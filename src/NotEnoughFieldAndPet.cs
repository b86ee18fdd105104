using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "not enough" window: shows the picture of the item that ran out. Closing it ends the drag
/// that opened it, so the item goes back and the flags it set clear.
/// </summary>
public class NotEnoughFieldAndPet : MonoBehaviour
{
    public GameObject MyObject;
    public Image displayImg;

    public void Close()
    {
        SoundController.PlaySound(soundGame.btnclick);
        gameObject.SetActive(false);
        DraggingItem.di.MouseUpObject();
    }
}
