/*
 * Runs a placeable water machine that keeps a list of affected objects, each with a Field
 * component, and can be sold or moved. Start restores its saved position and Index unless it is
 * being dragged in, and Update hides its effects and recolors its two sprites during a drag. A
 * press with GameController.moveObj on claims it as the drag target and resets the listed fields;
 * OnMouseDrag snaps it to the same isometric grid as trees. OnMouseUp commits or reverts the drop
 * or, without a drag, tints the fields green and shows the sale button. Position and sale data go
 * to PlayerPrefs on quit or pause.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterMachineController : FarmObject
{
    /// <summary>
    /// Objects the machine affects; filled elsewhere and emptied when a drag starts.
    /// </summary>
    public List<GameObject> objEffect;
    private Camera mainCamera;
    public GameObject particleSystem;
    public GameObject detectedEffect;
    public string para;

    public SpriteRenderer voi;
    public SpriteRenderer de;
    // Use this for initialization
    void Awake()
    {
        // Created in Awake, so the list exists before Start runs.
        objEffect = new List<GameObject>();
    }

    void Start()
    {
        mainCamera = Camera.main;
        if (isDrag == false)
        {
            // Saved format is x@y@z@Index, as OnApplicationQuit writes it; empty data splits into
            // one item and is skipped, while shorter data throws.
            para = PlayerPrefs.GetString(gameObject.name + "para");
            priceSell = PlayerPrefs.GetInt(gameObject.name + "sell");
            nameSell = PlayerPrefs.GetString(gameObject.name + "namesell");
            string[] splitPara = para.Trim().Split('@');
            if (splitPara.Length > 1)
            {
                transform.position = new Vector3(float.Parse(splitPara[0]), float.Parse(splitPara[1]), float.Parse(splitPara[2]));
                currentPos = transform.position;
                Index = int.Parse(splitPara[3]);                
            }
        }        
    }

    // Update is called once per frame
    void Update()
    {
        // During a drag the effects and particles are hidden and both sprites go to the Canvas
        // layer at order 52, red while isCan is false.
        if (isDrag)
        {
            detectedEffect.SetActive(false);
            particleSystem.SetActive(false);

            voi.sortingLayerName = "Canvas";
            voi.sortingOrder = 52;
            de.sortingLayerName = "Canvas";
            de.sortingOrder = 52;
            if (isCan)
            {
                voi.color = Color.white;
                de.color = Color.white;
            }
            else
            {
                voi.color = Color.red;
                de.color = Color.red;
            }


        }
        else
        {
            detectedEffect.SetActive(true);
            particleSystem.SetActive(true);
            voi.color = Color.white;
            de.color = Color.white;

            voi.sortingLayerName = "Unit";
            voi.sortingOrder = 2;
            de.sortingLayerName = "Unit";
            de.sortingOrder = 2;


        }
    }

    public void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            GameController.gc.DontShowCQ();
            GameController.gc.DontShowTable();

            if (GameController.moveObj == true && GameController.TargetMove == null)
            {
                GameController.TargetMove = this.gameObject;
                // isDrag is set on the press itself, so a release without moving goes through
                // OnMouseUp's drop branch, where isCan keeps or restores the spot.
                isDrag = true;

                // Each listed object must carry a Field component; its isEffect flag is cleared
                // and the list emptied before the machine moves.
                foreach (GameObject g in objEffect)
                {
                    if (g != null)
                    {
                        g.GetComponent<Field>().isEffect = false;
                    }
                }
                objEffect.Clear();
            }
        }
    }

    public void OnMouseUp()
    {      
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (isDrag == false)
            {
                // Without a drag, release turns every still-existing affected field green and
                // opens the sale button.
                if (objEffect.Count > 0)
                {
                    foreach (GameObject g in objEffect)
                    {
                        if (g != null)
                        {
                            g.GetComponent<Field>().sp.color = Color.green;
                        }
                    }
                }
                GameController.gc.ShowCQ(GameController.gc.btnSale, this.gameObject, -1, 0f);
                GameController.gc.btnSale.GetComponent<SaleController>().Check(voi, priceSell, nameSell);
            }
            else
            {
                // The child collider comes back, and isCan decides between keeping the new spot
                // and returning to currentPos.
                gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = true;

                if (isCan == true)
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


    private void OnMouseDrag()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (GameController.moveObj)
            {
                if (GameController.TargetMove == this.gameObject)
                {
                    if (gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled == true)
                    {
                        gameObject.transform.GetChild(0).GetComponent<PolygonCollider2D>().enabled = false;
                    }

                    isDrag = true;

                    // Same grid snap as the tree: the pointer rounds to cell (xx, yy) and the
                    // machine goes to (xx + yy, (yy - xx)/2) with z of 0.01 times (yy - xx).
                    float xx, yy;
                    Vector2 mousePos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                    if (mousePos.x / 2 - mousePos.y > 0)
                    {
                        xx = (int)(mousePos.x / 2 - mousePos.y + 0.5f);
                    }
                    else
                    {
                        xx = (int)(mousePos.x / 2 - mousePos.y - 0.5f);
                    }


                    if (mousePos.x / 2 + mousePos.y > 0)
                    {
                        yy = (int)(mousePos.x / 2 + mousePos.y + 0.5f);
                    }
                    else
                    {
                        yy = (int)(mousePos.x / 2 + mousePos.y - 0.5f);
                    }



                    float unitWidth = 2 * xx + 2 * yy;
                    float unitHeight = yy - xx;



                    gameObject.transform.position = new Vector3(unitWidth / 2, unitHeight / 2, (unitHeight) * 0.01f);
                    TouchManager.instance.UpdateCamWhenDragObj(gameObject.transform.position);

                }
            }
        }
       
    }

    private void OnApplicationQuit()
    {
        // Saves currentPos, the last committed spot, in the order Start reads it.
        para = currentPos.x + "@" + currentPos.y + "@" + currentPos.z +"@"+Index;
        PlayerPrefs.SetString(gameObject.name + "para", para);
        PlayerPrefs.SetInt(gameObject.name + "sell", priceSell);
        PlayerPrefs.SetString(gameObject.name + "namesell", nameSell);
    }
    /// <summary>
    /// Pause also saves.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {

            OnApplicationQuit();
        }
    }
}
