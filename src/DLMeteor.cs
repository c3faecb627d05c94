/*
 * Deals area damage once after a delay: Start schedules Hit, which finds colliders within
 * radiusOfEffect on the opposing layer and calls TakeDamage on each one's DLPlayerUnits component.
 */
using UnityEngine;

public class DLMeteor : MonoBehaviour
{
    public LayerMask layerPlayer;
    public LayerMask layerEnemy;
    public float waitForImpact = 2;
    public float radiusOfEffect = 2;
    public float damage = 10;
    public bool isPlayerOwned = true;
    public float costForAI = 30;

    void Start()
    {
        Invoke(nameof(Hit), waitForImpact);
    }

    void Hit()
    {
        // Ownership picks the target layer, so a player meteor hits only layerEnemy and an AI
        // meteor only layerPlayer.
        if (isPlayerOwned)
        {
            Collider[] col = Physics.OverlapSphere(transform.position, radiusOfEffect, layerEnemy);
            foreach (Collider c in col)
            {
                c.transform.GetComponent<DLPlayerUnits>().TakeDamage(damage);
            }
        }
        else
        {
            Collider[] col = Physics.OverlapSphere(transform.position, radiusOfEffect, layerPlayer);
            foreach (Collider c in col)
            {
                c.transform.GetComponent<DLPlayerUnits>().TakeDamage(damage);
            }
        }
    }
}
