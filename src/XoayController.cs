using UnityEngine;

/// <summary>
/// The rotate button shown on a decoration: mirrors it between xoay 0 and 1.
/// </summary>
public class XoayController : DisplayCanvas
{
    public void Xoay()
    {
        SoundController.PlaySound(soundGame.btnclick);
        DecoreController decore = MyObject.GetComponent<DecoreController>();
        decore.xoay = 1 - decore.xoay;
        decore.sp.transform.localRotation = Quaternion.Euler(new Vector3(0, decore.xoay * 180, 0));
    }
}
