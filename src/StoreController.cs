/*
 * Places and opens one of two fixed buildings, chosen by i; a tap opens the store panel for 1 and
 * the barn panel for 2. In move mode a press claims GameController.TargetMove and dragging snaps
 * the building to an isometric grid. Release keeps the spot when isCan is set or returns to
 * currentPos. currentPos is saved as an '@'-separated x, y, z string on quit or pause and read
 * back in Start.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

public class StoreController : FarmObject
{
    /// <summary>
    /// i == 1 selects the store's default position and panel and 2 the barn panel; any value other
    /// than 1 gets the second default position.
    /// </summary>
    public int i;
    Camera mainCamera;
    public SpriteRenderer sp;
    void Start()
    {
        mainCamera = Camera.main;
        // With no saved key the building goes to its default spot; otherwise the x@y@z string
        // written by OnApplicationQuit is parsed.
        if (!PlayerPrefs.HasKey(this.gameObject.name + "para"))
        {
            if (i == 1)
            {
                transform.position = new Vector3(5f, 5.5f, 0.11f);
            }
            else
            {
                transform.position = new Vector3(9f, 3.5f, 0.07f);
            }
        }
        else
        {
            para = PlayerPrefs.GetString(this.gameObject.name + "para");
            string[] txt = para.Trim().Split('@');
            if (txt.Length > 0)
            {
                transform.position = new Vector3(float.Parse(txt[0]), float.Parse(txt[1]), float.Parse(txt[2]));
            }
        }
        // currentPos is the last accepted position: drags fall back to it and it is what gets
        // saved.
        currentPos = transform.position;
    }
    void Update()
    {
        if (isDrag)
        {
            sp.sortingLayerName = "Canvas";
            sp.sortingOrder = 52;
            if (isCan)
            {
                sp.color = Color.white;
            }
            else
            {
                sp.color = Color.red;
            }
        }
        else
        {
            sp.color = Color.white;
            sp.sortingLayerName = "Unit";
            sp.sortingOrder = 2;
        }
    }
    public void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();
            // Only the first building pressed in move mode claims TargetMove, so one object drags
            // at a time.
            if (GameController.moveObj && GameController.TargetMove == null)
            {
                GameController.TargetMove = gameObject;
            }
        }
    }
    public void OnMouseDrag()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (GameController.moveObj == true)
            {
                if (GameController.TargetMove == gameObject)
                {
                    // The child's polygon collider is switched off for the drag and turned back on
                    // in OnMouseUp.
                    if (gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled)
                    {
                        gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = false;
                    }
                    isDrag = true;
                    Vector2 p = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    int toarix = 0, toariy = 0;
                    // The pointer becomes two tile coordinates, x/2 − y and x/2 + y. Each is
                    // rounded to the nearest integer with ±0.5, since the int cast truncates
                    // toward zero. For p = (3.2, 0.4), 1.2 rounds to 1 and 2.0 to 2.
                    if (((p.x / 2) - p.y) > 0)
                    {
                        toarix = (int)((p.x / 2) - p.y + 0.5f);
                    }
                    else
                    {
                        toarix = (int)((p.x / 2) - p.y - 0.5f);
                    }
                    if (((p.x / 2) + p.y) > 0)
                    {
                        toariy = (int)((p.x / 2) + p.y + 0.5f);
                    }
                    else
                    {
                        toariy = (int)((p.x / 2) + p.y - 0.5f);
                    }
                    // The inverse mapping returns world x and y on the grid, and z equals 0.02
                    // times y; the example above lands at (3, 0.5, 0.01).
                    float xdichuyen = (2 * toarix) + (2 * toariy);
                    float ydichuyen = toariy - toarix;
                    transform.position = new Vector3(xdichuyen / 2f, ydichuyen / 2f, ydichuyen * 0.01f);
                    TouchManager.instance.UpdateCamWhenDragObj(transform.position);
                }
                
            }
        }
    }
    public void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            // A press without a drag counts as a tap: it releases TargetMove and opens the panel
            // for i.
            if (isDrag == false)
            {
                GameController.TargetMove = null;
                if (i == 1)
                {
                    GameController.gc.storeGUI.SetActive(true);
                }
                else if (i == 2)
                {
                    GameController.gc.barnGUI.SetActive(true);
                }
            }
            else
            {

                gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = true;
                // A valid drop keeps the new spot and clears isCan; an invalid one jumps back to
                // currentPos.
                if (isCan)
                {
                    isCan = false;
                    currentPos = gameObject.transform.position;
                }
                else
                {
                    gameObject.transform.position = currentPos;
                }
                GameController.TargetMove = null;
                isDrag = false;
            }
        }
    }

    public void OnApplicationQuit()
    {
        // currentPos rather than transform.position is saved, so quitting mid-drag stores the last
        // accepted spot.
        string tmp = currentPos.x + "@"
                    + currentPos.y + "@"
                     + currentPos.z;
        PlayerPrefs.SetString(this.gameObject.name + "para", tmp);
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }
}
