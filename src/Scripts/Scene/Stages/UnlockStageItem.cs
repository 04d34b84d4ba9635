/*
 * Shows, for each stage-unlock item (Pearl, Chest, Ring), how many the player has against how many
 * the next stage needs. SetStage colours the count, shows a check mark or an ask-friend button,
 * and picks the item-unlock or money-unlock button. The Ask methods open an app-request dialog for
 * the matching item.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockStageItem : MonoBehaviour
{
    /// <summary>
    /// Scene references for one row. item picks which PlayerPrefs keys the row reads.
    /// </summary>
    [System.Serializable]
    public class StageItemObject
    {
        public eStageItem item;
        public GameObject check;
        public tk2dTextMesh label;
        public GameObject askFriendButton;
        public tk2dUIItem iconButton;
    }

    /// <summary>
    /// The names are used through ToString as parts of PlayerPrefs keys, so renaming a value
    /// changes which keys are read.
    /// </summary>
    public enum eStageItem
    {
        Pearl, Chest, Ring
    }
    public StageItemObject[] stageItemObjects;
    public GameObject unlockWithItemButton;
    public GameObject unlockWithMoneyButton;
    public tk2dTextMesh content;
    /// <summary>
    /// Inline colour codes put in front of the label text; red marks a count that is too low.
    /// </summary>
    string blackColor = "^C000000FF";
    string redColor = "^CFF0000FF";
    /// <summary>
    /// Opens the "apprequests" dialog with a title, a message and a data value that identifies the
    /// item asked for.
    /// </summary>
    private void AskPearl()
    {
        Dictionary<string, string> pickOptions = new Dictionary<string, string>();
        pickOptions.Add("title", "Ask friend for Deep Sea Pearl");
        pickOptions.Add("message", "I need Deep Sea Pearl to unlock new stage, plz!");
        pickOptions.Add("data", "222001");

        FBDialog.instance.Dialog("apprequests", pickOptions, false);
    }
    private void AskChest()
    {
        Dictionary<string, string> pickOptions = new Dictionary<string, string>();
        pickOptions.Add("title", "Ask friend for Deep Sea Treasure Chest");
        pickOptions.Add("message", "I need Deep Sea Treasure Chest to unlock new stage, plz!");
        pickOptions.Add("data", "222002");

        FBDialog.instance.Dialog("apprequests", pickOptions, false);
    }
    private void AskRing()
    {
        Dictionary<string, string> pickOptions = new Dictionary<string, string>();
        pickOptions.Add("title", "Ask friend for Poseidon's Ring");
        pickOptions.Add("message", "I need Poseidon's Ring to unlock new stage, plz!");
        pickOptions.Add("data", "222003");

        FBDialog.instance.Dialog("apprequests", pickOptions, false);
    }

    /// <summary>
    /// The owned count is stored per user, while the per-stage quantities are shared keys. The
    /// amount already used by the current stage is taken from what the player owns.
    /// </summary>
    private void SetStage()
    {
        //all collect
        int unlock = 0;
        foreach (StageItemObject stageItemObject in stageItemObjects)
        {
            int itemTotalCount = PlayerPrefs.GetInt(FBController.fbID + stageItemObject.item.ToString(), 0);
            int itemCountNext = PlayerPrefs.GetInt(stageItemObject.item.ToString() + (StageSelect.stage + 1).ToString() + "Quantity", 0);
            int itemCountCurrent = PlayerPrefs.GetInt(stageItemObject.item.ToString() + StageSelect.stage.ToString() + "Quantity", 0);

            // Clamped between 0 and the owned count. Example: own 5, current stage uses 2, next
            // needs 4: 3 available, which is below 4, so the label shows "3/4" in red and the ask
            // button appears.
            itemTotalCount = Mathf.Clamp(itemTotalCount - itemCountCurrent, 0, itemTotalCount);

            bool showCheck = (itemTotalCount >= itemCountNext);
            stageItemObject.label.text = (showCheck ? blackColor : redColor) + itemTotalCount.ToString() + blackColor + "/" + itemCountNext.ToString();
            stageItemObject.label.Commit();
            stageItemObject.check.SetActive(showCheck);
            stageItemObject.askFriendButton.SetActive(!showCheck);
            // The icon button stays active only while the item is short.
            stageItemObject.iconButton.enabled = !showCheck;

            unlock += (showCheck ? 1 : 0);
        }
        // 3 is the number of eStageItem values. With one row per item, every item must be
        // satisfied before the item-unlock button appears; otherwise the money button is shown.
        if (unlock < 3)
        {
            content.text = "You   also   need   these   items   to   unlock   levels!!";
            content.Commit();
            unlockWithItemButton.SetActive(false);
            unlockWithMoneyButton.SetActive(true);
        }
        else
        {
            content.text = "You   can   unlock   new   levels   now!";
            content.Commit();
            unlockWithItemButton.SetActive(true);
            unlockWithMoneyButton.SetActive(false);
        }
    }
}
