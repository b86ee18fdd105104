using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The quest board: one quest for each row, picked at random from Resources Quest.xml among those
/// whose level the player has reached, and kept in PlayerPrefs ("quest" + row). qbc is set in Start,
/// when the board first opens. A delivered quest loads the car; a removed one waits 60 minutes
/// ("khung" + row + "time") before the row gets a new quest.
/// </summary>
public class QuestBoardController : MonoBehaviour
{
    public static QuestBoardController qbc;
    public List<Quest> quests = new List<Quest>();
    public int indexQuest;
    public List<ItemImBoardQuest> itemQuests;

    void Start()
    {
        qbc = this;
        for (int i = 0; i < itemQuests.Count; i++)
        {
            quests.Add(Quest.Parse(PlayerPrefs.GetString("quest" + i)));
        }
    }

    void Update()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].removed && DateTimeUtils.GetInstance().GetDurationMinute(PlayerPrefs.GetString("khung" + i + "time")) <= 0)
            {
                NewQuest(i);
            }
        }
    }

    void NewQuest(int i)
    {
        quests[i] = RandomQuest();
        itemQuests[i].DisplayQuest();
        if (i == indexQuest)
        {
            DisplayComponentBoardQuestController.dcbqc.CheckDisplay();
        }
    }

    Quest RandomQuest()
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(Resources.Load<TextAsset>("Quest").text);
        List<XmlElement> reached = new List<XmlElement>();
        foreach (XmlElement q in xmlDoc.SelectNodes("QUEST/Quest"))
        {
            if (int.Parse(q.GetAttribute("lv")) <= PlayerPrefs.GetInt("level"))
            {
                reached.Add(q);
            }
        }
        XmlElement e = reached[UnityEngine.Random.Range(0, reached.Count)];
        Quest quest = new Quest();
        quest.name = e.SelectSingleNode("name").InnerText;
        quest.gold = int.Parse(e.SelectSingleNode("gold").InnerText);
        quest.exp = int.Parse(e.SelectSingleNode("exp").InnerText);
        // Names and numbers are paired by position, separated by '@', as in Reward.xml.
        foreach (XmlElement items in e.SelectNodes("store|barn"))
        {
            string[] names = items.GetAttribute("name").Trim().Split('@');
            string[] numbers = items.InnerText.Trim().Split('@');
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] != string.Empty)
                {
                    quest.nls.Add(new QuestItem { name = names[i], num = int.Parse(numbers[i]), store = items.Name == "store" });
                }
            }
        }
        return quest;
    }

    public void PutAllQuest()
    {
        for (int i = 0; i < itemQuests.Count; i++)
        {
            PlayerPrefs.SetString("quest" + i, RandomQuest().ToString());
        }
    }

    /// <summary>
    /// Writes the quests back; if the board never opened they were never loaded and stay as saved.
    /// </summary>
    public void SaveOut()
    {
        for (int i = 0; i < quests.Count; i++)
        {
            PlayerPrefs.SetString("quest" + i, quests[i].ToString());
        }
    }

    public void Deliver()
    {
        SoundController.PlaySound(soundGame.btnclick);
        Quest quest = quests[indexQuest];
        if (quest.removed)
        {
            return;
        }
        if (CarController.carC.haveGift)
        {
            GameController.gc.DisplayWarningText("The Car Is Away", gameObject, 0, 0);
            return;
        }
        foreach (QuestItem item in quest.nls)
        {
            if (PlayerPrefs.GetInt(item.name) < item.num)
            {
                GameController.gc.DisplayWarningText("Not Enough " + item.name, gameObject, 0, 0);
                return;
            }
        }
        foreach (QuestItem item in quest.nls)
        {
            PlayerPrefs.SetInt(item.name, PlayerPrefs.GetInt(item.name) - item.num);
            if (item.store)
            {
                GameController.currentStore -= item.num;
            }
            else
            {
                GameController.currentBarn -= item.num;
            }
        }
        // The car drives out with the reward and brings it back to be collected.
        CarController.carC.exp = quest.exp;
        CarController.carC.gold = quest.gold;
        CarController.carC.haveGift = true;
        CarController.carC.di = true;
        NewQuest(indexQuest);
    }

    public void RemoveQuest()
    {
        SoundController.PlaySound(soundGame.btnclick);
        quests[indexQuest].removed = true;
        DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(60), "khung" + indexQuest + "time");
        itemQuests[indexQuest].DisplayQuest();
        DisplayComponentBoardQuestController.dcbqc.CheckDisplay();
    }
}

/// <summary>
/// One order: saved as name@gold@exp@removed@item:num:store#…
/// </summary>
public class Quest
{
    public string name;
    public int gold, exp;
    public bool removed;
    public List<QuestItem> nls = new List<QuestItem>();

    public override string ToString()
    {
        string items = string.Empty;
        foreach (QuestItem item in nls)
        {
            items += item.name + ":" + item.num + ":" + (item.store ? 1 : 0) + "#";
        }
        return name + "@" + gold + "@" + exp + "@" + (removed ? 1 : 0) + "@" + items;
    }

    public static Quest Parse(string para)
    {
        string[] a = para.Split('@');
        Quest quest = new Quest { name = a[0], gold = int.Parse(a[1]), exp = int.Parse(a[2]), removed = a[3] == "1" };
        string[] items = a[4].Split('#');
        for (int i = 0; i < items.Length - 1; i++)
        {
            string[] b = items[i].Split(':');
            quest.nls.Add(new QuestItem { name = b[0], num = int.Parse(b[1]), store = b[2] == "1" });
        }
        return quest;
    }
}

public class QuestItem
{
    public string name;
    public int num;
    public bool store;
}
