/*
 * Drives the opposing side on two timers, spawning units and casting spells. Start takes the
 * faction not chosen in DLMainMenu for its unit and spell prefabs, finds the two lanes and picks a
 * first unit card and spell. It then schedules MyUpdate every spawnInterval seconds after
 * firstSpawn seconds, and CastSpell every 5 seconds after 10. MyUpdate pays from
 * DLManager.enemyCurrency and spawns within the shared population cap; CastSpell spends
 * DLManager.enemySpell on a meteor dropped onto a player unit near the enemy base.
 */
using UnityEngine;

public class DLAI : MonoBehaviour
{

    public float firstSpawn = 4;
    public float spawnInterval = 4;

    /// <summary>
    /// Index of the card picked for the next spawn; it indexes both currentPrefabs and
    /// coolDownTime, so the two arrays must stay the same length.
    /// </summary>
    private int nextSpawnInt = -1;

    public GameObject[] enemyPrefabSparta;
    public GameObject[] enemyPrefabAthens;
    public Transform spawnPoint;

    GameObject[] currentPrefabs;

    /// <summary>
    /// Remaining cooldown per card in seconds; every entry starts at zero, so any card can be
    /// played on the first tick.
    /// </summary>
    private float[] coolDownTime;
    private GameObject nextSpawn;

    public GameObject[] spellPrefabSparta;
    public GameObject[] spellPrefabAthens;
    public GameObject[] currentSpells;
    private GameObject nextSpell;
    public Transform enemyBase;
    public LayerMask layerPlayer;
    public Transform topLane;
    public Transform bottomLane;
    DLManager manager;
    Vector3 firstTargetPosition;
    // Start is called before the first frame update
    void Start()
    {
        if (DLMainMenu.chosenSide == "Athens")
        {
            currentPrefabs = enemyPrefabSparta;
            currentSpells = spellPrefabSparta;
        }
        else
        {
            currentPrefabs = enemyPrefabAthens;
            currentSpells = spellPrefabAthens;
        }

        coolDownTime = new float[currentPrefabs.Length];

        topLane = GameObject.Find("TopPath").transform;
        bottomLane = GameObject.Find("BottomPath").transform;

        nextSpawnInt = Random.Range(0, currentPrefabs.Length);
        nextSpawn = currentPrefabs[nextSpawnInt];
        nextSpell = currentSpells[Random.Range(0, currentSpells.Length)];

        manager = FindObjectOfType<DLManager>();
        InvokeRepeating("MyUpdate", firstSpawn, spawnInterval);
        InvokeRepeating("CastSpell", 10, 5);
    }

    private void CastSpell()
    {
        Debug.Log("enemy kills:" + DLManager.enemySpell + " - spell cost: " + nextSpell.GetComponent<DLMeteor>().costForAI);
        // The comparison is strict: with a cost of 10 and exactly 10 spell points, no spell is
        // cast.
        if (DLManager.enemySpell > nextSpell.GetComponent<DLMeteor>().costForAI)
        {
            //cast meteor
            Collider[] players = Physics.OverlapSphere(enemyBase.position, 20, layerPlayer);
            // With no player unit within radius 20, nothing is spent and the same spell stays
            // queued for the next try.
            if (players.Length == 0) return;
            Vector3 spawnPos = players[Random.Range(0, players.Length)].transform.position;
            GameObject go = Instantiate(nextSpell, spawnPos, Quaternion.identity);
            go.GetComponent<DLMeteor>().isPlayerOwned = false;
            DLManager.enemySpell -= nextSpell.GetComponent<DLMeteor>().costForAI;
            nextSpell = currentSpells[Random.Range(0, currentSpells.Length)];
        }
    }

    private void MyUpdate()
    {
        //preventing spawning if time passed is smaller than last spawn cooldown timer
        for (int i = 0; i < coolDownTime.Length; i++)
        {
            // Cooldowns drop in whole ticks, for every card including unpicked ones. With a
            // cooldown of 6 and an interval of 4, the first tick leaves 2 and blocks the spawn,
            // and the second leaves -2 and allows it.
            coolDownTime[i] -= spawnInterval;
        }
        // A card still cooling down ends the tick without a new pick, so the AI waits for that
        // same card.
        if (coolDownTime[nextSpawnInt] > 0) return;

        if (nextSpawn.GetComponent<DLPlayerUnits>().unitCost > DLManager.enemyCurrency) return; //not enough money
        if (manager.enemyPopulation >= manager.maxPopulation) return; //no room for any unit
        // The cost is paid once per card, even if the population cap lets fewer units spawn.
        DLManager.enemyCurrency -= nextSpawn.GetComponent<DLPlayerUnits>().unitCost; //reduce currency;

        //select lane 
        if (Random.Range(1, 3) == 1)
        {
            // Integer Random.Range excludes the upper bound, so this returns 1 or 2 and each lane
            // is chosen half the time.
            firstTargetPosition = topLane.position;
        }
        else
        {
            firstTargetPosition = bottomLane.position;
        }


        for (int i = 0; i < nextSpawn.GetComponent<DLPlayerUnits>().UnitCount; i++)
        {
            // The cap is checked for each unit, so a three-unit card with one free slot spawns
            // only one unit.
            if (manager.enemyPopulation < manager.maxPopulation)
            {
                manager.enemyPopulation++;
                GameObject go = Instantiate(nextSpawn, spawnPoint.position, Quaternion.identity);
                go.tag = "Enemy";
                go.layer = LayerMask.NameToLayer("Enemy");
                // Only direct children are retagged; deeper descendants keep their tags.
                foreach (Transform transf in go.transform)
                {
                    transf.gameObject.tag = "Enemy";
                }

                //assign tag and layer and path target
                go.GetComponent<DLPlayerUnits>().enemyLayer = LayerMask.GetMask("Player");
                go.GetComponent<DLPlayerUnits>().isEnemy = true;
                DLPlayerUnits script = go.GetComponent<DLPlayerUnits>();

                script.pathTarget = firstTargetPosition;
                Vector3 enemyTarget = firstTargetPosition;
                // Up to 0.5 of jitter on x and z keeps units from one card apart, while pathTarget
                // keeps the exact lane position.
                enemyTarget.x += Random.Range(-0.5f, 0.5f);
                enemyTarget.z += Random.Range(-0.5f, 0.5f);
                script.SetDestination(enemyTarget);
            }
        }

        // The cooldown is set only after a spawn goes through, and the next random pick may be
        // this same card.
        coolDownTime[nextSpawnInt] = nextSpawn.GetComponent<DLPlayerUnits>().coolDownTime;

        nextSpawnInt = Random.Range(0, currentPrefabs.Length);
        nextSpawn = currentPrefabs[nextSpawnInt];
    }
}
