using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gift box spawner: shows its box at one of its spots, chosen at random, at the start and again 30
/// seconds after the last box was taken. count is the number of boxes opened by ad or diamond.
/// </summary>
public class MotherBox : MonoBehaviour
{
    public static int count;
    public bool haveOneBox, isCantSpawnBox, findPos;
    public GameObject box;
    public List<Transform> spots;
    public float timeWait = 30f;
    float time;

    void Update()
    {
        // Follows the saved count, which the daily reset sets back to 0.
        count = PlayerPrefs.GetInt("giftbox");
        if (isCantSpawnBox)
        {
            time += Time.deltaTime;
            if (time >= timeWait)
            {
                time = 0;
                isCantSpawnBox = false;
            }
        }
        else if (!haveOneBox)
        {
            if (!findPos)
            {
                box.transform.position = spots[Random.Range(0, spots.Count)].position;
                findPos = true;
            }
            haveOneBox = true;
            box.SetActive(true);
        }
    }
}
