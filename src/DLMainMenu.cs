/*
 * Runs the main menu. Each button opens or closes a panel, hiding the side buttons while the panel
 * is open and restoring them when it closes. Starting a game takes two steps: PickBattle stores
 * the scene name and shows the side panel. PickSide then stores the side, fades the crossfade
 * image in and loads the stored scene when the fade ends. The leaderboard panel fetches up to ten
 * scores per board through LootLocker, using the guest session opened in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LootLocker.Requests;
using TMPro;

public class DLMainMenu : MonoBehaviour
{
    /// <summary>
    /// Static so it outlives the scene load. DLBuilding reads it to pick the player's flag.
    /// </summary>
    public static string chosenSide;

    public GameObject panelMain;
    public GameObject buttonPlay;
    public GameObject buttonSettings;
    public GameObject buttonQuit;
    public GameObject buttonLeaderboard;
    public GameObject buttonCredits;

    public GameObject panelSettings;
    public GameObject panelMap;
    public GameObject panelSide;
    public GameObject buttonCancel;
    public GameObject panelCredits;

    public GameObject panelLeaderboard;
    public GameObject panelHelp;
    public GameObject buttonHelp;

    /// <summary>
    /// Set by PickBattle and loaded by LoadTheScene, so PickSide relies on PickBattle having run
    /// first.
    /// </summary>
    string battle; //for selecting a map
    public TextMeshProUGUI[] entries;
    int maxScores = 10;

    public TextMeshProUGUI leaderboardTitle;

    public Image crossfade;

    //id ["CreteShores_Map 1"] 4499
    //id ["RiverCrossing_Map 2"] 4492

    // Start is called before the first frame update
    void Start()
    {
        // Fades the crossfade image to transparent over one second, revealing the menu.
        crossfade.DOFade(0, 1);

        DLSoundManager.instance.PlayMainMenuMusic();

        LootLockerSDKManager.StartGuestSession((response) => {
            if (response.success)
            {
                Debug.Log("success");
            }
            else
            {
                Debug.Log("failed");
            }
        });
    }

    public void PickSide(string p_side)
    {
        DLSoundManager.instance.PlayButtonClick();
        DLSoundManager.instance.PlayBattleMusic();
        chosenSide = p_side;
        // The scene loads only when the one-second fade to opaque completes.
        crossfade.DOFade(1, 1).OnComplete(LoadTheScene);
    }

    void LoadTheScene()
    { 
        SceneManager.LoadScene(battle);
    }

    public void PickBattle(string p_map)
    {
        DLSoundManager.instance.PlayButtonClick();
        battle = p_map;
        panelMap.SetActive(false);
        panelSide.SetActive(true);
    }

    /// <summary>
    /// ShowHelp and HideHelp play no click sound, unlike the other panel toggles.
    /// </summary>
    public void ShowHelp()
    {
        panelHelp.SetActive(true);
        HideSideButtons();
    }

    public void HideHelp()
    { 
        panelHelp.SetActive(false);
        ShowSideButtons();
    }

    void ShowSideButtons()
    {
        buttonLeaderboard.SetActive(true);
        buttonPlay.SetActive(true);
        buttonQuit.SetActive(true);
        buttonCredits.SetActive(true);
        buttonSettings.SetActive(true);
        buttonHelp.SetActive(true);
    }

    void HideSideButtons()
    {
        buttonLeaderboard.SetActive(false);
        buttonPlay.SetActive(false);
        buttonQuit.SetActive(false);
        buttonCredits.SetActive(false);
        buttonSettings.SetActive(false);
        buttonHelp.SetActive(false);
    }

    public void HideMap()
    {
        DLSoundManager.instance.PlayButtonClick();
        panelMap.SetActive(false);
        ShowSideButtons();
    }

    public void HideSideSelection()
    {
        DLSoundManager.instance.PlayButtonClick();
        panelSide.SetActive(false);
        ShowSideButtons();
    }

    public void ShowMap()
    {
        DLSoundManager.instance.PlayButtonClick();
        panelMap.SetActive(true);
        HideSideButtons();
    }

    public void ShowSettings()
    {
        DLSoundManager.instance.PlayButtonClick();
        panelSettings.SetActive(true);
        HideSideButtons();
    }

    public void HideSettings()
    {
        DLSoundManager.instance.PlayButtonClick();
        panelSettings.SetActive(false);
        ShowSideButtons();
    }

    /// <summary>
    /// Restores the side buttons without closing any panel.
    /// </summary>
    public void StartOver()
    {
        DLSoundManager.instance.PlayButtonClick();
        ShowSideButtons();
    }

    public void ShowCredits()
    {
        DLSoundManager.instance.PlayButtonClick();
        panelCredits.SetActive(true);
        HideSideButtons();
    }

    public void HideCredits()
    {
        DLSoundManager.instance.PlayButtonClick();
        panelCredits.SetActive(false);
        ShowSideButtons();
    }

    public void GetRank(int p_id)
    {
        DLSoundManager.instance.PlayButtonClick();

        // The title comes from the ID. An ID matching none of these keeps the previous title.
        if (p_id == 4492)
        {
            leaderboardTitle.text = "The River Crossing";
        }

        if (p_id == 4499)
        {
            leaderboardTitle.text = "Sounion Shores";
        }

        if(p_id == 4508)
        {
            leaderboardTitle.text = "Siege of Athens";
        }

        // Fills the entries with up to maxScores (10) rows. On failure, the entries keep what they
        // showed before.
        LootLockerSDKManager.GetScoreList(p_id, maxScores, (response) => {
            if (response.success)
            {
                LootLockerLeaderboardMember[] members = response.items;

                for (int i = 0; i < members.Length; i++)
                {
                    entries[i].text = members[i].rank + ". " + members[i].member_id + " - " + members[i].score;
                }

                //Fill in the empty entries
                if (members.Length < maxScores)
                {
                    // Pads the rest: with 7 members, rows 8 to 10 read "8. ---" and so on.
                    for (int i = members.Length; i < maxScores; i++)
                    {
                        entries[i].text = (i + 1) + ". ---";
                    }
                }
            }
            else
            {
                Debug.Log("failed");
            }
        });
    }

    public void ShowLeaderboard()
    {
        DLSoundManager.instance.PlayButtonClick();
        panelLeaderboard.SetActive(true);
        // Always opens on this one board; any other board needs a GetRank call with its ID.
        GetRank(4492);
        HideSideButtons();
    }

    public void CloseLeaderboard()
    {
        DLSoundManager.instance.PlayButtonClick();
        panelLeaderboard.SetActive(false);
        ShowSideButtons();
    }

    public void Quit()
    {
        DLSoundManager.instance.PlayButtonClick();
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }


}
