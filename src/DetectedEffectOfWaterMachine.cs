using UnityEngine;

/// <summary>
/// The effect area of a water machine: every field whose tap collider it overlaps is watered and
/// listed in the machine's objEffect. Field.OnTriggerExit2D takes a field out again.
/// </summary>
public class DetectedEffectOfWaterMachine : MonoBehaviour
{
    public WaterMachineController MyBuild;

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.GetComponent<Field>() != null)
        {
            other.GetComponent<Field>().isEffect = true;
            if (!MyBuild.objEffect.Contains(other.gameObject))
            {
                MyBuild.objEffect.Add(other.gameObject);
            }
        }
    }
}
