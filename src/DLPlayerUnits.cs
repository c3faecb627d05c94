using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The script on every unit prefab, of either side. It walks to its lane point and then to the
/// enemy's main base, fights enemy units on the way and torches enemy towers.
/// </summary>
public class DLPlayerUnits : MonoBehaviour
{
    public int unitCost = 20;
    public int UnitCount = 1;
    public float coolDownTime = 3;

    public float health = 30;
    public float attack = 5;
    public float defence = 1;
    public float range = 2;

    // Ranged units fire this; melee units have none and hit directly.
    public GameObject projectile;
    public GameObject torch;

    // Set by the spawner after Instantiate, so setup that needs them is in Start.
    public LayerMask enemyLayer;
    public bool isEnemy;
    [HideInInspector]
    public Vector3 pathTarget;

    NavMeshAgent agent;
    Animator anim;
    DLManager manager;
    DLBuilding holySite;
    DLTowers[] towers;
    float speed;
    bool reachedPath;

    Transform target;
    DLTowers targetTower;

    float bonusArmour;
    float bonusAttack;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();
        speed = agent.speed;
    }

    void Start()
    {
        manager = FindObjectOfType<DLManager>();
        holySite = FindObjectOfType<DLBuilding>();
        towers = FindObjectsOfType<DLTowers>();

        // The holy site's health bonus counts when the unit starts.
        if (holySite)
        {
            health += isEnemy ? holySite.enemyBonusHealth : holySite.playerBonusHealth;
        }
    }

    void Update()
    {
        if (holySite)
        {
            bonusArmour = isEnemy ? holySite.enemyBonusArmour : holySite.playerBonusArmour;
            bonusAttack = isEnemy ? holySite.enemyBonusAttack : holySite.playerBonusAttack;
            agent.speed = speed + (isEnemy ? holySite.enemyBonusSpeed : holySite.playerBonusSpeed);
        }

        // Enemy units come first, then enemy towers; with neither in range the unit walks on.
        Collider[] enemies = Physics.OverlapSphere(transform.position, range, enemyLayer);
        target = enemies.Length > 0 ? enemies[0].transform : null;
        targetTower = target ? null : TowerInRange();

        agent.isStopped = target || targetTower;
        anim.SetBool("attack", target);
        anim.SetBool("torch", targetTower);

        if (!agent.isStopped && !reachedPath && !agent.pathPending && agent.remainingDistance < 0.5f)
        {
            reachedPath = true;
            foreach (DLTowers tower in towers)
            {
                if (tower && tower.isMainBase && tower.isPlayer == isEnemy)
                {
                    agent.SetDestination(tower.transform.position);
                }
            }
        }
    }

    DLTowers TowerInRange()
    {
        foreach (DLTowers tower in towers)
        {
            if (tower && tower.isPlayer == isEnemy && Vector3.Distance(transform.position, tower.transform.position) <= range)
            {
                return tower;
            }
        }
        return null;
    }

    public void SetDestination(Vector3 p_target)
    {
        agent.SetDestination(p_target);
    }

    // Animation event of the attack clip, through DLAnimationAttackTrigger.
    public void DoAttack()
    {
        if (!target)
        {
            return;
        }

        if (projectile)
        {
            GameObject arrow = Instantiate(projectile, transform.position, Quaternion.identity);
            arrow.GetComponent<DLArrow>().SetTarget(target, attack + bonusAttack);
        }
        else
        {
            target.GetComponent<DLPlayerUnits>().TakeDamage(attack + bonusAttack);
        }
    }

    // Animation event of the torch clip.
    public void DoTorch()
    {
        if (!targetTower)
        {
            return;
        }

        GameObject thrown = Instantiate(torch, transform.position, Quaternion.identity);
        thrown.GetComponent<DLArrow>().SetTarget(targetTower.transform, attack + bonusAttack, targetTower.isMainBase);
    }

    public void TakeDamage(float p_damage)
    {
        // A unit already dead this frame takes no more hits, so it is counted once.
        if (health <= 0)
        {
            return;
        }

        // A hit never heals.
        health -= Mathf.Max(p_damage - (defence + bonusArmour), 0);

        if (health <= 0)
        {
            // Its side frees a population place and the other side gains a spell point.
            if (isEnemy)
            {
                manager.enemyPopulation--;
                manager.currentSpell++;
            }
            else
            {
                manager.playerPopulation--;
                DLManager.enemySpell++;
            }

            Destroy(gameObject);
        }
    }
}
