/*
 * A delivery vehicle that drives along the position waypoints. When it has a gift and di is true,
 * it moves out point by point to position[3], turns and comes back to position[0]. A tap there
 * during play pays out exp and gold and clears haveGift. Its state is saved in PlayerPrefs as
 * gift@exp@gold. Update indexes position[1] and position[3], so at least four waypoints are
 * needed.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class CarController : MonoBehaviour
{
    public AudioSource audi;
    /// <summary>
    /// Set in Start, so it refers to the last instance that started.
    /// </summary>
    public static CarController carC;
    public Transform[] position;
    public int currentPoint;
    public float speed;
    public bool haveGift;
    private string para;
    public int exp;
    public int gold;
    public bool di = true;
    public Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
        // The first run writes "0@0@0", so Start always finds three fields to parse.
        if (!PlayerPrefs.HasKey(gameObject.name + "para"))
        {
            haveGift = false;
            di = true;
            exp = gold = 0;
            para = 0 + "@" + 0 + "@" + 0;
            PlayerPrefs.SetString(gameObject.name + "para", para);
        }
    }

    void Start()
    {
        carC = this;
        para = PlayerPrefs.GetString(gameObject.name + "para");
        string[] dic = para.Trim().Split('@');
        if (dic.Length > 1)
        {
            int temp = int.Parse(dic[0]);
            if (temp == 0)
            {
                haveGift = false;
            }
            else
            {
                haveGift = true;
            }

            exp = int.Parse(dic[1]);
            gold = int.Parse(dic[2]);
        }

        // A car loaded with a pending gift starts in return mode, so it waits at position[0]
        // instead of driving out.
        if (haveGift)
        {
            di = false;
        }
        else
        {
            di = true;
        }

        currentPoint = 0;
        transform.position = position[0].transform.position;
        transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
    }

    void Update()
    {

        // Without a gift, the car plays the idle animation, stays silent and keeps heading for
        // position[currentPoint].
        if (!haveGift)
        {
            anim.Play("nothaver");
            audi.mute = true;
        }
        else 
        {
            if (transform.position == position[0].position && di == false)
            {
                audi.mute = true;
                anim.Play("haver");
            }

            // Engine sound is audible only while moving and only when the sound setting is 1.
            if (di)
            {
                if (PlayerPrefs.GetInt("sound") == 1)
                {
                    audi.mute = false;
                }
                else
                {
                    audi.mute = true;
                }
                // currentPoint advances each time the car reaches it and stops at the last index.
                // With four points it goes 0→1→2→3.
                if (currentPoint < position.Length - 1)
                {
                    if (transform.position == position[currentPoint].position)
                    {
                        currentPoint++;
                    }
					if ( transform.position == position[1].position )
                    {
                        anim.Play("di1");
                    }
                }
            }

            // Reaching position[3] ends the outbound run, even if it is not the last waypoint.
            if (transform.position == position[3].position)
            {
			    
				di = false;
                transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                anim.Play("ve1");
            }

            if (di == false)
            {
                if (transform.position != position[0].position)
                {
                    if (PlayerPrefs.GetInt("sound") == 1)
                    {
                        audi.mute = false;
                    }
                    else
                    {
                        audi.mute = true;
                    }
                }
               
                // On the way back, currentPoint steps down when reached and stops at 0, for
                // example 3→2→1→0.
                if (transform.position == position[currentPoint].position && currentPoint > 0)
                {
                    currentPoint--;
                }
				if(  transform.position == position[1].position )
                {
                    anim.Play("ve");
                }
            }
		   
        }
        // Moves at most speed × deltaTime per frame, so the car lands exactly on a waypoint and
        // the == checks above can match.
        transform.position = Vector3.MoveTowards(transform.position, position[currentPoint].position, speed*Time.deltaTime);
    }

    void OnMouseDown()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (!GameController.moveObj)
            {
                GameController.gc.DontShowCQ();
                GameController.gc.DontShowTable();
				
            }

        }
    }

    public void OnMouseUp()
    {
        if (GameController.gs == GameController.GameStage.playing)
        {
            if (!GameController.moveObj)
            {
                // Only a car parked at position[0] with a gift can be collected.
                if (transform.position == position[0].position)
                {
                    if (haveGift == true)
                	{
                        GameController.gc.InitItemFly(gameObject, GameController.gc.starSprite, exp, 2);
						GameController.gc.InitItemFly(gameObject, GameController.gc.goldSprite, gold, 3);
                        haveGift = false;
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        // exp goes to the in-memory GameController.currentExp, while gold is added
                        // straight to the saved PlayerPrefs total.
                        GameController.currentExp += exp;
                        PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold") + gold);
                        transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    }
                }


            }

        }

    }

    void OnApplicationQuit()
    {
		// haveGift is stored as 1 or 0, the form Start reads back.
		int iGift = haveGift?1:0;
        para = iGift + "@" + exp + "@" + gold;
        PlayerPrefs.SetString(gameObject.name + "para", para);
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            OnApplicationQuit();
        }
    }
}
