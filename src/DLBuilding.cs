/*
 * Tracks how strongly two sides hold a capture site. Every 0.3 s it counts the units tagged Player
 * or Enemy in a box at checkPoint, raises the present side's points and lowers the other side's.
 * It then shows the leading side's flag and sets the per-side bonus fields from the configured
 * bonus values. Start assigns the flags by the side picked in the main menu, so playerFlag is the
 * chosen side's flag. Each bonus field holds either the full configured bonus or zero.
 */
using UnityEngine;

public class DLBuilding : MonoBehaviour
{
    // Awards players with bonuses from Holy Site Points

    public GameObject athensFlag;
    public GameObject spartaFlag;
    GameObject playerFlag;
    GameObject enemyFlag;

    public float playerPoints;
    public float enemyPoints;
    public float pointsToControl = 50f;

    public Transform checkPoint;
    public float radiusToCheck = 1f;
    public float pointSpeed = 10f;
    public LayerMask checkLayers;
    DLManager manager;
    // Seconds between checks; each check moves the points by pointSpeed for that long.
    const float checkInterval = 0.3f;

    [Header("Bonus Award")]
    public float bonusHealth;
    public float bonusArmour;
    public float bonusSpeed;
    public float bonusAttack;
    
    [HideInInspector]
    public float playerBonusHealth;
    [HideInInspector]
    public float playerBonusArmour;
    [HideInInspector]
    public float playerBonusSpeed;
    [HideInInspector]
    public float playerBonusAttack;

    [HideInInspector]
    public float enemyBonusHealth;
    [HideInInspector]
    public float enemyBonusArmour;
    [HideInInspector]
    public float enemyBonusSpeed;
    [HideInInspector]
    public float enemyBonusAttack;

    Vector3 startPos;

    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;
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
       
        // Polled every 0.3 s, and each step is scaled by that interval: one unit adds 10 x 0.3,
        // 3 points per tick, 10 points a second.
        InvokeRepeating("CheckPoints", 0.1f, checkInterval);
    }

    /// <summary>
    /// Runs on the repeating timer set in Start. The box uses radiusToCheck as half extents around
    /// checkPoint.
    /// </summary>
    void CheckPoints()
    {
        var hitResult = Physics.OverlapBox(checkPoint.position, Vector3.one * radiusToCheck, Quaternion.identity, checkLayers);

        // Each collider counts separately, so two player units in the box add two steps per tick.
        // One player and one enemy unit cancel out, as long as neither total sits at a cap.
        for (int i = 0; i < hitResult.Length; i++)
        {
            

            if (hitResult[i].CompareTag("Player"))
            {
                // The cap is tested before adding, so 99 points become 102. Likewise 1 point drops
                // to -2 on the way down.
                if (playerPoints < 100)
                {
                    playerPoints += pointSpeed * checkInterval;
                }

                if (enemyPoints > 0)
                {
                    enemyPoints -= pointSpeed * checkInterval;
                }
            }

            if (hitResult[i].CompareTag("Enemy"))
            {
                if (enemyPoints < 100)
                {
                    enemyPoints += pointSpeed * checkInterval;
                }

                if (playerPoints > 0)
                {
                    playerPoints -= pointSpeed * checkInterval;
                }
            }
        }

        SetBonuses();
    }

    void SetBonuses()
    {
        // A side must be strictly above pointsToControl and ahead. With 50 as the threshold, 60
        // against 40 shows the player flag. A player total of exactly 50 against 40 matches none
        // of the three cases, so the flags stay as they were.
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

        if (playerPoints < pointsToControl && enemyPoints < pointsToControl)
        {
            playerFlag.SetActive(false);
            enemyFlag.SetActive(false);
        }


        // Bonuses use >= unlike the flags, so at exactly pointsToControl a side gets its bonus
        // with no flag change. Both sides can hold bonuses at once, for example at 60 and 60,
        // where neither flag case applies.
        if (playerPoints >= pointsToControl)
        {
            playerBonusHealth = bonusHealth;
            playerBonusSpeed = bonusSpeed;
            playerBonusAttack = bonusAttack;
            playerBonusArmour = bonusArmour;
        }
        else
        {
            playerBonusHealth = 0f;
            playerBonusSpeed = 0f;
            playerBonusAttack = 0f;
            playerBonusArmour = 0f;
        }

        if (enemyPoints >= pointsToControl)
        {
            enemyBonusHealth = bonusHealth;
            enemyBonusSpeed = bonusSpeed;
            enemyBonusAttack = bonusAttack;
            enemyBonusArmour = bonusArmour;
        }
        else
        {
            enemyBonusHealth = 0f;
            enemyBonusSpeed = 0f;
            enemyBonusAttack = 0f;
            enemyBonusArmour = 0f;
        }
        
    }

}
