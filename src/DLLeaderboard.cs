/*
 * Submits the finished game's time to a LootLocker leaderboard chosen by the active scene's name,
 * then shows the player's rank and the top five entries. Start opens a guest session and restores
 * the saved name. SubmitScore saves the name and shakes the field if it is empty. Only after a
 * successful submit does it hide the input and fill the list.
 */
using UnityEngine;
using TMPro;
using LootLocker.Requests;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class DLLeaderboard : MonoBehaviour
{
    public TMP_Text memberID;
    public int score;
    public int ID;
    public GameObject panelLeaderboard;
    public GameObject textNameInput;
    public GameObject submitButton;
    public TextMeshProUGUI[] entries;
    int maxScores = 5;
    public TextMeshProUGUI textYourRank;

    // Start is called before the first frame update
    void Start()
    {
        

        //Show Leaderboard of this level
        if (SceneManager.GetActiveScene().name == "CreteShores_Map 1")
        {
            // A scene not named here keeps ID at its inspector value.
            ID = 4499;
        }

        if (SceneManager.GetActiveScene().name == "RiverCrossing_Map 2")
        {
            ID = 4492;
        }

        if (SceneManager.GetActiveScene().name == "Siege of Athens 1")
        {
            ID = 4508;
        }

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

        memberID.text = PlayerPrefs.GetString("myname");
    }

    public void SubmitScore()
    {
        // The name is saved before the empty check, so an empty name is stored too.
        PlayerPrefs.SetString("myname", memberID.text);

        if (memberID.text == "") 
        {
            // Shakes the field for 0.3 s with strength 1, 10 vibrations and 90 randomness, instead
            // of submitting.
            memberID.transform.DOShakePosition(0.3f, 1, 10, 90, false, true);
            return;
        }
        // The score is gameTime cast to int, which drops the fraction: 125.9 submits 125.
        LootLockerSDKManager.SubmitScore(memberID.text, (int)DLManager.gameTime, ID, (response) => {
            if (response.success)
            {
                Debug.Log("success submit rank: " + response.rank);

                panelLeaderboard.SetActive(true);
                textNameInput.SetActive(false);
                submitButton.SetActive(false);

                textYourRank.text = "Your rank: " + response.rank.ToString() + ".";

                // Requested only after a successful submit, for at most maxScores (5) rows.
                LootLockerSDKManager.GetScoreList(ID, maxScores, (listResponse) =>
                {
                    if (listResponse.success)
                    {
                        LootLockerLeaderboardMember[] members = listResponse.items;

                        for (int i = 0; i < members.Length; i++)
                        {
                            entries[i].text = members[i].rank + ". " + members[i].member_id + " - " + members[i].score;
                        }

                        //Fill in the empty entries
                        if (members.Length < maxScores)
                        {
                            // With 2 members returned, rows 3 to 5 show placeholders such as "3.
                            // ---".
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
            else
            {
                Debug.Log("failed submit");
            }
        });
    }
}
