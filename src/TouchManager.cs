/*
 * Turns mouse and single-touch input into camera panning, tap and long-press selection of objects
 * under the pointer, and easing the camera toward a tapped object. Update calls TouchControll each
 * frame, which sets or clears the shared static flags on button down and up. It pans only when no
 * UI hit, long-press move or GameController.TargetMove is active, then eases toward a recenter
 * target, clamps the main camera into the bounds and runs the touch logic in OneTouch.
 * TreeController and WaterMachineController call UpdateCamWhenDragObj through the static instance
 * while they are dragged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TouchManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null until this component's Start has run.
    /// </summary>
    public static TouchManager instance;
    public LayerMask mask;
    public float speedMoveCamera;
    private RaycastHit2D hit;

    /// <summary>
    /// Set when a press lands on a collider outside the UI layer; TouchControll clears it as soon
    /// as the pointer leaves the press position, which cancels both the long press and the tap
    /// action.
    /// </summary>
    public static bool click;
    /// <summary>
    /// Set after a still press of one second on an object and cleared on mouse release; while set,
    /// camera panning is blocked.
    /// </summary>
    public static bool moveObj;
    /// <summary>
    /// Set when the press hits layer 5, Unity's built-in UI layer; cleared on release, and blocks
    /// panning meanwhile.
    /// </summary>
    public static bool onCanvas;
    public static GameObject objToMove;

    

    /// <summary>
    /// Read-only view of objToMove: the object picked by the last long press, or null after a
    /// release or a new press.
    /// </summary>
    public static GameObject objWasChose
    {
        get
        {
            return objToMove;
        }
    }

    

    private Text debug;

    /// <summary>
    /// Screen position at the press, compared each frame to detect any movement.
    /// </summary>
    private Vector3 mousePosition;
    private Vector3 pointTouch;

    private SpriteRenderer[] spriteRenderer;
    private Rigidbody2D rigidbody;

    /// <summary>
    /// Time.time of the press; a hold counts as long once Time.time minus this reaches one second.
    /// </summary>
    private float timeStartTouch;
    
    
    private bool cameraMovetoObj;
    /// <summary>
    /// Goal set on a tap release; while goTarget is set the transform eases toward it, until the
    /// next press.
    /// </summary>
    private Vector3 targetCamPos;
    private bool goTarget;

    //Lock cam
    public float upperBound, lowerBound, leftBound, rightBound;
    private float camX, camY;

    public Canvas[] canvas;

    //Camera
    public float zoomMax = 10f;
    public float zoomMin = 1f;
    private Vector3 dragOrigin;
    public float orthoZoomSpeed = 0.01f;
    public float dragSpeed = 2f;
    /// <summary>
    /// Multiplier for the Lerp in UpdateCamWhenDragObj; with a deltaTime of 1/60 the camera covers
    /// about 1.7% of the gap each frame.
    /// </summary>
    private float speedCamWhenMoveObj = 1f;
    // Use this for initialization
    void Start()
    {
        instance = this;
        // A mouse press zeroes this body's velocity, stopping any motion it had.
        rigidbody = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {     
            TouchControll();
        
        
    }

    private void TouchControll()
    {                
        // mousePosition is recorded at the press, so even a one-pixel move cancels the click and
        // restores white. In the code shown, click is set only after spriteRenderer is filled.
        if (click && mousePosition != Input.mousePosition)
        {
            click = false;

            SetColorObjectWenClick(Color.white);
        }

        // Release ends any UI hit or long-press move; OneTouch runs later in the frame and can set
        // onCanvas again from an Ended touch over the UI.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            onCanvas = false;
            moveObj = false;
            objToMove = null;
        }

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            ChangeRenderModeCanvas(true);

            // A new press cancels recentering, stops the body and drops the previous long-press
            // object before OneTouch checks the pointer again.
            goTarget = false;
            rigidbody.velocity = Vector2.zero;
            objToMove = null;
        }

        // The flags are set by OneTouch later in the frame, so on the press frame MoveCamera still
        // records dragOrigin and the block applies from the next frame.
        if (onCanvas == false && moveObj == false && GameController.TargetMove == null)
        {
        	MoveCamera();
        }
        
        if (goTarget == true)
        {
        	// Moves a fixed fraction of the remaining gap, deltaTime times 3, each frame, slowing
        	// near the target; it stops only when a press clears goTarget.
        	transform.position = Vector3.Lerp(transform.position, targetCamPos, Time.deltaTime * 3);
        }

        LockCamPos();

        OneTouch();
    }
    
    private void MoveCamera()
    {
        if (Input.GetMouseButtonDown(0))
        {
            dragOrigin = Input.mousePosition;
            return;
        }

        if (Input.GetMouseButton(0))
        {
            // The offset is taken from the press point, not the last frame, and applied every
            // frame without deltaTime, so holding still away from the origin keeps panning at a
            // speed set by that distance.
            Vector3 posDrag = Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin);
            // Negated so the view moves opposite to the pointer; a viewport offset of (0.1, 0)
            // with dragSpeed 2 moves by (-0.2, 0, 0) each frame.
            Vector3 move = new Vector3(-posDrag.x * dragSpeed, -posDrag.y * dragSpeed, 0);
            transform.Translate(move, Space.World);
        }
    }

	private void LockCamPos()
	{
		// X stays within leftBound + 1.65 times size and rightBound - 1.65 times size, Y within
		// lowerBound + size and upperBound - size. With orthographicSize 5 and bounds -20..20, x
		// is kept in -11.75..11.75. Max is applied last, so if a range is empty the left or lower
		// limit wins.
		camX = Math.Min(Camera.main.transform.position.x, rightBound - 1.65f * Camera.main.orthographicSize);
        camX = Math.Max(camX, leftBound + 1.65f * Camera.main.orthographicSize);
        camY = Math.Min(Camera.main.transform.position.y, upperBound - Camera.main.orthographicSize);
        camY = Math.Max(camY, lowerBound + Camera.main.orthographicSize);
        Camera.main.transform.position = new Vector3(camX, camY, Camera.main.transform.position.z);
	}

    /// <summary>
    /// Mouse-only variant of OneTouch with the same press, long-press and tap steps, a different
    /// recenter box, and a final clamp of orthographicSize into zoomMin..zoomMax.
    /// </summary>
    private void EditorClick()
    {
        if (Input.GetKey(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Mouse0))
        {
            pointTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A zero direction makes this a point test: it returns a collider in mask under the
            // pointer, if any.
            hit = Physics2D.Raycast(pointTouch, Vector2.zero, 100f, mask);
            if (hit.collider != null && hit.collider.gameObject.layer == 5)
            {
                onCanvas = true;
            }
            else if (hit.collider != null)
            {                
                spriteRenderer = hit.transform.GetComponentsInChildren<SpriteRenderer>();

                if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    click = true;
                    mousePosition = Input.mousePosition;
                    SetColorObjectWenClick(Color.gray);
                    timeStartTouch = Time.time;
                }

                if (Input.GetKey(KeyCode.Mouse0) && (Time.time - timeStartTouch >= 1) && click == true)
                {
                    moveObj = true;
                    objToMove = hit.transform.gameObject;
                }

                if (Input.GetKeyUp(KeyCode.Mouse0) && click == true)
                {                    
                    SetColorObjectWenClick(Color.white);
                    Vector2 posTarget = Camera.main.WorldToScreenPoint(hit.transform.position);
                    // Recenters only when the object's screen position lies outside x 250..550 and
                    // y 150..330 pixels.
                    if (posTarget.x >= 550f || posTarget.x <= 250f || posTarget.y >= 330f || posTarget.y <= 150f)
                    {
                        targetCamPos = new Vector3((hit.transform.position.x * 3 + transform.position.x) / 4, (hit.transform.position.y * 3 + transform.position.y) / 4, transform.position.z);
                        goTarget = true;
                    }
                }
            }            
        }
        
        
        Camera.main.orthographicSize = Mathf.Max(Camera.main.orthographicSize, zoomMin);
        Camera.main.orthographicSize = Mathf.Min(Camera.main.orthographicSize, zoomMax);
    }

    private void OneTouch()
    {
        // Only exactly one touch is handled; with two or more fingers nothing here runs.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            // Moved is left out, so frames where the finger moves do nothing here; TouchControll
            // has already cancelled click by then.
            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
            {
                // The world point comes from Input.mousePosition, not touch.position.
                pointTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                hit = Physics2D.Raycast(pointTouch, Vector2.zero, 100f, mask);
                if (hit.collider != null && hit.collider.gameObject.layer == 5)
                {
                    onCanvas = true;
                }
                else if (hit.collider != null)
                {                    
                    spriteRenderer = hit.transform.GetComponentsInChildren<SpriteRenderer>();
                    
                    // Began starts a press: every sprite on the hit object and its children turns
                    // gray and the time is noted.
                    if (touch.phase == TouchPhase.Began)
                    {
                        click = true;
                        mousePosition = Input.mousePosition;
                        SetColorObjectWenClick(Color.gray);
                        timeStartTouch = Time.time;
                    }

                    // A long press needs the touch Stationary, at least one second since Began and
                    // click still set.
                    if (touch.phase == TouchPhase.Stationary && (Time.time - timeStartTouch >= 1) && click == true)
                    {

                        moveObj = true;
                        objToMove = hit.transform.gameObject;
                    }

                    if (touch.phase == TouchPhase.Ended && click == true)
                    {

                        SetColorObjectWenClick(Color.white);
                        Vector2 posTarget = Camera.main.WorldToScreenPoint(hit.transform.position);
                        // Recenters only when the released object's screen position lies outside x
                        // 100..380 and y 200..600 pixels.
                        if (posTarget.x >= 380f || posTarget.x <= 100f || posTarget.y >= 600f || posTarget.y <= 200f)
                        {
                            // Target is three quarters of the way to the object; camera at (0, 0)
                            // and object at (8, 4) gives (6, 3) with z unchanged.
                            targetCamPos = new Vector3((hit.transform.position.x * 3 + transform.position.x) / 4, (hit.transform.position.y * 3 + transform.position.y) / 4, transform.position.z);
                            goTarget = true;
                        }
                    }
                }                
            }
        }
    }


    private void ChangeRenderModeCanvas(bool isCamera)
    {
        if (isCamera == true)
        {
            for(int i=0;i<canvas.Length; ++i)
            {
                canvas[i].renderMode = RenderMode.ScreenSpaceCamera;
            }
        }
        else
        {
            for (int i = 0; i < canvas.Length; ++i)
            {
                canvas[i].renderMode = RenderMode.ScreenSpaceOverlay;
            }
        }
    }

    /// <summary>
    /// Tints the renderers from the last hit; null entries are skipped.
    /// </summary>
    private void SetColorObjectWenClick(Color color)
    {
        foreach (SpriteRenderer sp in spriteRenderer)
        {
            if (sp != null)
            {
                sp.color = color;
            }
        }
    }

    /// <summary>
    /// Called each drag frame by the dragged object; moves toward its x and y while keeping this
    /// transform's z.
    /// </summary>
    public void UpdateCamWhenDragObj(Vector3 target)
    {
        transform.position = Vector3.Lerp(transform.position, new Vector3(target.x, target.y, transform.position.z), Time.deltaTime * speedCamWhenMoveObj);
    }
}
