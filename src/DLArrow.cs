/*
 * Flies a projectile from its release point to a target along a sine arc and deals damage on
 * arrival. Update does nothing until SetTarget is called. Each frame a point on the straight line
 * moves forward by arrowSpeed. Update then adds a height of arcFactor times the straight distance
 * times sin(pi times distance travelled over that distance), so the arc peaks halfway. Projectiles
 * from the base deal box-shaped area damage to DLPlayerUnits, torches damage a DLTowers, and plain
 * arrows damage a DLPlayerUnits.
 */
using UnityEngine;

public class DLArrow : MonoBehaviour
{
    public float arrowSpeed = 5.0f;
    public float attack = 1.0f;
    public float arcFactor = 0.5f;
    public bool isTorch = false;

    Transform target;
    Vector3 targetPosition;
    Vector3 lastPosition;

    bool targetSet = false;

    /// <summary>
    /// Point on the straight line without the arc height; transform.position is this point raised
    /// by the arc offset.
    /// </summary>
    Vector3 currentPosition;

    float distanceTravelled;
    Vector3 origin;

    Vector3 torchVariance;

    public GameObject torchHit;

    //base defense
    [Header("Base Defense")]
    public bool isFromBase;
    public LayerMask fromBaseLayerToCheck;
    public float radiusForDamage;
    private void Update()
    {
        if (!targetSet) return;

        // Once the target is destroyed, the arrow flies on to where it last stood.
        if (target) targetPosition = target.position;
        Vector3 targetPos = targetPosition;
        // Aims half a unit above the target's pivot.
        targetPos += Vector3.up * 0.5f;

        if (isFromBase)
        {
            //if conditions it met, spawn torch at certain position and have them spread small area of damage
            //also immediately delete self after certain amount of time
            Collider[] check = Physics.OverlapSphere(transform.position, 0.5f, fromBaseLayerToCheck);
            // Projectiles from the base burst early once any collider of the checked layers lies
            // within 0.5 of them.
            if (check != null && check.Length > 0)
            {
                // OverlapBox takes half extents, so the damage box measures twice radiusForDamage
                // on each side.
                Collider[] targetUnits = Physics.OverlapBox(transform.position, Vector3.one * radiusForDamage, Quaternion.identity, fromBaseLayerToCheck);
                Instantiate(torchHit, transform.position, Quaternion.identity);
                
                for(int i = 0; i < targetUnits.Length; i++)
                {
                    targetUnits[i].transform.GetComponent<DLPlayerUnits>().TakeDamage(attack);
                }
                
                Destroy(gameObject);
                return;
            }
        }

        if (isTorch)
        {
            targetPos += torchVariance;
        }

        Vector3 targetDir = (targetPos - currentPosition);
        currentPosition = currentPosition + (targetDir.normalized * arrowSpeed * Time.deltaTime);
        distanceTravelled += arrowSpeed * Time.deltaTime;
        // The distance is measured to the current aim point and changes as the target moves. With
        // a distance of 10, arcFactor 0.5 and 5 travelled, the height is 0.5 × 10 × sin(pi/2) = 5.
        float targetDist = Vector3.Distance(origin, targetPos);

        float yArcPos = arcFactor * targetDist * Mathf.Sin((distanceTravelled * Mathf.PI) / targetDist);

        transform.position = currentPosition + new Vector3(0, yArcPos, 0);

        float threshold = 0.6f;

        // A squared length below 0.6 means the projectile is within about 0.77 of its aim point on
        // the straight line.
        if (targetDir.sqrMagnitude < threshold)
        {
            if (isFromBase)
            {
                //if conditions it met, spawn torch at certain position and have them spread small area of damage
                //also immediately delete self after certain amount of time
                Collider[] targetUnits = Physics.OverlapBox(transform.position, Vector3.one * radiusForDamage, Quaternion.identity, fromBaseLayerToCheck);
                Instantiate(torchHit, transform.position, Quaternion.identity);

                for (int i = 0; i < targetUnits.Length; i++)
                {
                    targetUnits[i].transform.GetComponent<DLPlayerUnits>().TakeDamage(attack);
                }
            }
            else if (target)
            {
                if (isTorch)
                {
                    target.GetComponent<DLTowers>().TakeDamage(attack);
                    Instantiate(torchHit, transform.position, Quaternion.identity);
                }
                else
                {
                    target.GetComponent<DLPlayerUnits>().TakeDamage(attack);
                }
            }
            Destroy(gameObject);
        }
    }

    private void LateUpdate()
    {
        // Faces the position of the previous frame, so the forward axis points back along the
        // flight path.
        transform.LookAt(lastPosition);
        lastPosition = transform.position;
    }

    public void SetTarget(Transform p_target, float p_attack, bool p_isTargetingMainBase = false)
    {
        attack = p_attack;
        target = p_target;
        // Gives the first LateUpdate a point to look at before any movement.
        lastPosition = target.position;

        currentPosition = transform.position; //cache bow and arrow release position as current position
        origin = currentPosition;
        targetSet = true;

        //torch variance for AI
        if (isTorch)
        {
            if (p_isTargetingMainBase)
            {
                // Torches aimed at the main base spread up to 1 sideways; other torches spread
                // 0.5, and those from the base get no offset.
                torchVariance = new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 1f), Random.Range(-1f, 1f));
                return;
            }
            if (!isFromBase)
            {
                torchVariance = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0f, 1f), Random.Range(-0.5f, 0.5f));
            }
        }
    }
}
