/*
 * Passes animation events on to the DLPlayerUnits component of the parent object.
 */
using UnityEngine;

public class DLAnimationAttackTrigger : MonoBehaviour
{
    public void DoAttack()
    {
        transform.parent.GetComponent<DLPlayerUnits>().DoAttack();
    }

    public void DoTorch()
    {
        transform.parent.GetComponent<DLPlayerUnits>().DoTorch();
    }

}
