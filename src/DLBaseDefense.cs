/*
 * Hides the tower's mesh, then, starting 5 seconds in and every waitTime seconds after, looks for
 * colliders on enemyLayer in a box around the tower. When it finds any, it fires one projectile at
 * the first one and hands the projectile's DLArrow the damage, layer and splash radius.
 */
using UnityEngine;

public class DLBaseDefense : MonoBehaviour
{
    // Creates defensive shooting for towers

    public LayerMask enemyLayer;
    public float waitTime = 1;
    public bool isPlayer = true;
    public float radiusToCheck = 5;
    public float radiusForDamage = 1.5f;
    public GameObject projectile;
    public float attackDamage = 8f;
    private MeshRenderer rend;

    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<MeshRenderer>();
        rend.enabled = false;
        InvokeRepeating("SafeBase", 5, waitTime);
    }

    void SafeBase()
    {
        // OverlapBox takes half extents, so radiusToCheck 5 covers a 10-unit cube centred on the
        // tower.
        var hitResult = Physics.OverlapBox(transform.position, Vector3.one * radiusToCheck, Quaternion.identity, enemyLayer);        

        if (hitResult != null && hitResult.Length > 0)
        {
            GameObject arrow = Instantiate(projectile, transform.position, Quaternion.identity);
            arrow.GetComponent<DLArrow>().SetTarget(hitResult[0].transform, attackDamage, false);  
            arrow.GetComponent<DLArrow>().isFromBase = true;
            arrow.GetComponent<DLArrow>().fromBaseLayerToCheck = enemyLayer;
            arrow.GetComponent<DLArrow>().radiusForDamage = radiusForDamage;
        }
    }
}
