/*
 * Draws one quest card on the quest board for the quest at index i and handles taps on it.
 * Selecting or paying on a card writes i into QuestBoardController.qbc.indexQuest and then has the
 * detail panel redraw through DisplayComponentBoardQuestController.dcbqc, so both must be set
 * before a tap.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemImBoardQuest : MonoBehaviour
{

    public Text nameQuest;
    public Text goldText;
    public Text expText;
    public int i;
    public GameObject star;
    public GameObject gold;
    public GameObject doneImg;
    public GameObject btnDiamond;
    // Use this for initialization
    void Start()
    {
        DisplayQuest();

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnDisable()
    {

        doneImg.SetActive(false);


    }
    void OnEnable()
    {
       
        // qbc may not exist on the first enable; Start draws the card then.
        if (QuestBoardController.qbc!=null)
        {
         
            DisplayQuest();
           
        }
    }
    public void DisplayQuest()
    {
        nameQuest.text = QuestBoardController.qbc.quests[i].name;
        goldText.text = QuestBoardController.qbc.quests[i].gold.ToString();
        expText.text = QuestBoardController.qbc.quests[i].exp.ToString();
        // A removed quest hides its rewards and offers the diamond button instead.
        if (QuestBoardController.qbc.quests[i].removed)
        {
            star.SetActive(false);
            gold.SetActive(false);
            btnDiamond.SetActive(true);
            doneImg.SetActive(false);
        }
        else
        {
            star.SetActive(true);
            gold.SetActive(true);
            btnDiamond.SetActive(false);
        }
    }
    public void DiamondBtn()
    {
        SoundController.PlaySound(soundGame.btnclick);
        QuestBoardController.qbc.indexQuest = i;
        // Paying 10 diamonds sets the slot's saved time to now, so its wait ends at once; spending
        // counts toward diamondspend only from level 25.
        if (PlayerPrefs.GetInt("diamond")>=10)
        {
            PlayerPrefs.SetInt("diamond", PlayerPrefs.GetInt("diamond") - 10);
            if (PlayerPrefs.GetInt("level")>= 25)
            {
                PlayerPrefs.SetInt("diamondspend", PlayerPrefs.GetInt("diamondspend") + 10);
            }
            DateTimeUtils.GetInstance().PutDateTime(System.DateTime.Now.AddMinutes(0), "khung" + i + "time");
        }
        else
        {
            GameController.gc.DisplayWarningText("Not Enough Diamond", gameObject, 0, 1);
        }

        // Both views redraw whether or not the payment went through.
        DisplayComponentBoardQuestController.dcbqc.CheckDisplay();
        DisplayQuest();
        
    }
    public void SelectQuest()
    {
        SoundController.PlaySound(soundGame.btnclick);
        QuestBoardController.qbc.indexQuest = i;
        DisplayComponentBoardQuestController.dcbqc.CheckDisplay();
        // Logs each required item as name:needed:held.
        for (int k=0;k< QuestBoardController.qbc.quests[i].nls.Count;k++)
        {
            print(QuestBoardController.qbc.quests[i].nls[k].name +":"+QuestBoardController.qbc.quests[i].nls[k].num+":"+PlayerPrefs.GetInt(QuestBoardController.qbc.quests[i].nls[k].name));
        }
    }
}
