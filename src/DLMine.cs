/*
 * Tracks how two sides capture a mine and shows the leading side's flag. Start maps the Athens and
 * Sparta flags to player and enemy from the side chosen in the menu, then repeats CheckPoints,
 * which shifts both scores for each tagged collider inside the check box and then calls
 * SetIndicator to update the flags.
 */
using UnityEngine;

public class DLMine : MonoBehaviour
{
    [Tooltip("The amount of Points That Is Needed By Each Team To Control This Mine")]
    public float pointsToControl = 50;
    public float pointSpeed = 10;
    public GameObject athensFlag;
    public GameObject spartaFlag;
    private GameObject playerFlag;
    private GameObject enemyFlag;
    public float playerPoints;
    public float enemyPoints;
    public Transform checkPoint;
    public LayerMask checkLayers;
    private DLManager manager;
    // Seconds between checks; each check moves the points by pointSpeed for that long.
    const float checkInterval = 0.3f;

    void Start()
    {
        manager = FindObjectOfType<DLManager>();
        if (DLMainMenu.chosenSide == "Athens")
        {
            playerFlag = athensFlag;
            enemyFlag = spartaFlag;
        }
        else
        {
            playerFlag = spartaFlag;
            enemyFlag = athensFlag;
        }

        InvokeRepeating(nameof(CheckPoints), 0.1f, checkInterval);
    }
    void CheckPoints()
    {
        // Vector3.one * 2 gives half extents, so the box is a four-unit cube centred on
        // checkPoint.
        Collider[] cols = Physics.OverlapBox(checkPoint.position, Vector3.one * 2, Quaternion.identity, checkLayers);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].CompareTag("Player"))
            {
                // Each collider counts separately, so two Player units near the mine give 2 × 10 ×
                // 0.3 = 6 points per check with the default values.
                if (playerPoints < 100) 
                    playerPoints += pointSpeed * checkInterval;

                if (enemyPoints > 0)
                    enemyPoints -= pointSpeed * checkInterval;
            }
            if (cols[i].CompareTag("Enemy"))
            {
                if (enemyPoints < 100) 
                    enemyPoints += pointSpeed * checkInterval;

                if(playerPoints > 0)
                    playerPoints -= pointSpeed * checkInterval;
            }
        }
        SetIndicator();
    }

    void SetIndicator()
    {
        if (playerPoints > pointsToControl && playerPoints > enemyPoints)
        {
            playerFlag.SetActive(true);
            enemyFlag.SetActive(false);
        }
        if (enemyPoints > pointsToControl && enemyPoints > playerPoints)
        {
            playerFlag.SetActive(false);
            enemyFlag.SetActive(true);
        }
        // When none of the three branches applies, for example both scores at 60, the flags keep
        // their last state.
        if(playerPoints < pointsToControl && enemyPoints < pointsToControl)
        {
            playerFlag.SetActive(false);
            enemyFlag.SetActive(false);
        }
    }
}
