/*
 * Shows the details of the quest selected on the quest board: its required items against what the
 * player holds, and either its name and rewards or, for a removed quest, a countdown. The quest
 * comes from QuestBoardController.qbc through indexQuest, so qbc must exist before CheckDisplay
 * runs. Start also places this instance in dcbqc so quest cards can ask it to redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DisplayComponentBoardQuestController : MonoBehaviour
{
    public static DisplayComponentBoardQuestController dcbqc;
    public List<DisplayComponentBoardQuest> dcq;
    public GameObject BoudertimeBar;
    public Image timeBar;
    public Text timeText;
    public Text nameQuest;
    public Text goldText;
    public Text expText;
    void Start()
    {
        dcbqc = this;
        CheckDisplay();
    }

    // Update is called once per frame
    void Update()
    {
        if (BoudertimeBar.activeSelf)
        {
            // While the countdown is shown, each frame reads the saved time under "khung" + index
            // + "time" and turns its minute value into the bar fill and a text; Image clamps the
            // fill to 0..1.
            timeBar.fillAmount = DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString("khung" + QuestBoardController.qbc.indexQuest + "time")) / 1.0f;
            timeText.text = DateTimeUtils.GetInstance().GetStringDateTime(DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString("khung" + QuestBoardController.qbc.indexQuest + "time")));
        }
    }
    void OnEnable()
    {
        // On the first enable qbc may not be set yet; Start then does the refresh.
        if (QuestBoardController.qbc != null)
        {
            CheckDisplay();
        }
    }
    public void CheckDisplay()
    {
        // One slot per required item, in order; the quest must need no more items than dcq has
        // slots.
        for (int i = 0; i < QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].nls.Count; i++)
        {
            dcq[i].gameObject.SetActive(true);
            dcq[i].requireText.text = QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].nls[i].num.ToString();

            dcq[i].instoreText.text = "/" + PlayerPrefs.GetInt(QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].nls[i].name).ToString();
            dcq[i].image.sprite = Resources.Load<Sprite>("Image/AllItem/" + QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].nls[i].name);
            // The required count turns red when it exceeds the held count: need 5, hold 3 gives
            // red.
            if (QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].nls[i].num > PlayerPrefs.GetInt(QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].nls[i].name))
            {
                dcq[i].requireText.color = Color.red;
            }
            else
            {
                dcq[i].requireText.color = Color.white;
            }
        }

        // Slots past the quest's item count are hidden so a shorter quest leaves no stale entries.
        for (int i = QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].nls.Count; i < dcq.Count; i++)
        {
            dcq[i].gameObject.SetActive(false);
        }
        // A removed quest shows only the timer bar; otherwise name, gold and exp are shown and
        // filled.
        if (QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].removed)
        {
            BoudertimeBar.SetActive(true);
            nameQuest.gameObject.SetActive(false);
            goldText.gameObject.SetActive(false);
            expText.gameObject.SetActive(false);
        }
        else
        {
            BoudertimeBar.SetActive(false);
            nameQuest.gameObject.SetActive(true);
            goldText.gameObject.SetActive(true);
            expText.gameObject.SetActive(true);

            nameQuest.text = QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].name;
            goldText.text = QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].gold.ToString();
            expText.text = QuestBoardController.qbc.quests[QuestBoardController.qbc.indexQuest].exp.ToString();
        }
    }
}
