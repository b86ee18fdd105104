/*
 * Handles an obstacle on the map that the player clears with one tool. Tapping it opens the shared
 * cqDestroy popup set up for that tool and marks it as the chosen one; once readyToDestroy is set
 * and the player holds the tool, hovering clears it. Clearing grants items and exp, uses up one
 * tool, and saves a flag under the object's name so Start hides it on later loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WoodController : MonoBehaviour
{
    private BoxCollider2D box;
    public string toolName;
    public bool isChosen;
    /// <summary>
    /// Nothing in this class sets it true; OnMouseOver clears the obstacle only when it is.
    /// </summary>
    public bool readyToDestroy;
    /// <summary>
    /// Exp reward of the last clearing, read by delayDestroy 1.2 seconds later.
    /// </summary>
    int exp = 0;


    void Start()
    {
        isChosen = false;
        readyToDestroy = false;
        box = GetComponent<BoxCollider2D>();
        // A saved value of 1 means the obstacle was cleared before, so it stays hidden and out of
        // woodList.
        if (PlayerPrefs.GetInt(gameObject.name) == 1)
        {
            box.enabled = false;
            gameObject.SetActive(false);
        }
        else
        {
            GameController.gc.woodList.Add(gameObject);
        }
    }

    void Update()
    {
       
    }

    public void OnMouseDown()
    {
        // Pressing hides any open popup and table, but only while playing and while nothing is
        // being moved.
        if (GameController.gs == GameController.GameStage.playing && !GameController.moveObj)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();
          
        }
    }

   void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing && !GameController.moveObj)
        {
            // Each tool names the popup's first child after itself and sets the matching sprite
            // and tap sound; an unknown tool name shows no popup.
            switch (toolName)
            {
                case "saw":
                    GameController.gc.ShowCQ(GameController.gc.cqDestroy,gameObject,0.5f,1.5f);
                    GameController.gc.cqDestroy.transform.GetChild(0).name = "saw";
                    GameController.gc.cqDestroy.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.destroyBigTreeSprite;
                    SoundController.PlaySound(soundGame.taptree);
                    break;
                case "axe":
                    GameController.gc.ShowCQ(GameController.gc.cqDestroy, gameObject, 1.5f, 1.5f);
                    GameController.gc.cqDestroy.transform.GetChild(0).name = "axe";
                    GameController.gc.cqDestroy.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.destroySmallTreeSprite;
                    SoundController.PlaySound(soundGame.taptree);
                    break;
                case "tnt":
                    GameController.gc.ShowCQ(GameController.gc.cqDestroy, gameObject, 1f, 1f);
                    GameController.gc.cqDestroy.transform.GetChild(0).name = "tnt";
                    GameController.gc.cqDestroy.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.destroySmallRockSprite;
                    SoundController.PlaySound(soundGame.tapstone);
                    break;
                case "boom":
                    GameController.gc.ShowCQ(GameController.gc.cqDestroy, gameObject, 0.5f, 1.5f);
                    GameController.gc.cqDestroy.transform.GetChild(0).name = "boom";
                    GameController.gc.cqDestroy.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.destroyBigRockSprite;
                    SoundController.PlaySound(soundGame.tapstone);
                    break;
                case "shovel":
                    GameController.gc.ShowCQ(GameController.gc.cqDestroy, gameObject, 1f, 1f);
                    GameController.gc.cqDestroy.transform.GetChild(0).name = "shovel";
                    GameController.gc.cqDestroy.transform.GetChild(0).GetComponent<Image>().sprite = GameController.gc.destroyHole;
                    SoundController.PlaySound(soundGame.taphole);
                    break;
            }
            // Only one obstacle in woodList stays chosen: all others are reset.
            isChosen = true;
            foreach (GameObject g in GameController.gc.woodList)
            {
                if (g != gameObject)
                {
                    g.GetComponent<WoodController>().isChosen = false;
                }
            }
        }
    }

    public void OnMouseOver()
    {
        if (GameController.gs == GameController.GameStage.playing && !GameController.moveObj)
        {
            // At least one of the tool must be held in PlayerPrefs; without it hovering does
            // nothing.
            if (readyToDestroy && PlayerPrefs.GetInt(toolName) >= 1)
            {
                Destroy();
            }
        }
    }

    public void Destroy ()
    {
        // Flags and collider go first so a second hover cannot clear the same obstacle twice.
        readyToDestroy = false;
        isChosen = false;
        GameController.gc.woodList.Remove(gameObject);
        box.enabled = false;
        DraggingItem.di.MouseUpObject();
        GameController.gc.DontShowCQ();
        // Saw gives 2 wood and 1 plank (barn +3), axe 1 wood and 1 plank (barn +2); the other
        // tools give only exp.
        switch (toolName)
        {
            case "saw":
                GameController.gc.InitAnimDestroyTool(toolName,gameObject,1.0f,0.3f);
                PlayerPrefs.SetInt("wood", PlayerPrefs.GetInt("wood") + 2);
                PlayerPrefs.SetInt("plank", PlayerPrefs.GetInt("plank") + 1);
                GameController.currentBarn += 3;
                StartCoroutine(AddWood(2, 1));
                exp = 5;
                break;
            case "axe":
                GameController.gc.InitAnimDestroyTool(toolName, gameObject, 0.5f, 0.1f);
                PlayerPrefs.SetInt("wood", PlayerPrefs.GetInt("wood") + 1);
                PlayerPrefs.SetInt("plank", PlayerPrefs.GetInt("plank") + 1);
                GameController.currentBarn += 2;
                StartCoroutine(AddWood(1, 1));
                exp = 4;
                break;
            case "tnt":
                GameController.gc.InitAnimDestroyTool(toolName, gameObject, 0.2f, 0.5f);
                exp = 4;
                break;
            case "boom":
                GameController.gc.InitAnimDestroyTool(toolName, gameObject, 1.0f, 0.5f);
                exp = 5;
                break;
            case "shovel":
                GameController.gc.InitAnimDestroyTool(toolName, gameObject, 1.0f, 0.5f);
                exp = 5;
                break;
        }
        // The used tool leaves the barn: after a saw the barn is net +2 (3 in, 1 out).
        PlayerPrefs.SetInt(toolName, PlayerPrefs.GetInt(toolName) - 1);
        GameController.currentBarn -= 1;
        // Start reads this flag to keep the obstacle hidden on later loads.
        PlayerPrefs.SetInt(gameObject.name, 1);
        StartCoroutine(delayDestroy());
    }

    IEnumerator delayDestroy()
    {
        // Waits 1.2 seconds, after the 1 second delay of AddWood, before awarding exp and hiding
        // the object.
        yield return new WaitForSeconds(1.2f);
        GameController.gc.InitItemFly(gameObject, GameController.gc.starSprite, exp, 2);
        GameController.currentExp += exp;
        gameObject.SetActive(false);
    }
    IEnumerator AddWood(int wood, int plank)
    {
        // The counts were already saved in Destroy; this only flies the wood and plank icons after
        // 1 second.
        yield return new WaitForSeconds(1.0f);
        Sprite sp = Resources.Load<Sprite>("Image/AllItem/wood");
        Sprite sp1 = Resources.Load<Sprite>("Image/AllItem/plank");

        GameController.gc.InitItemFly(gameObject, sp, wood, 1);
        GameController.gc.InitItemFly(gameObject, sp1, plank, 1);


    }

}
