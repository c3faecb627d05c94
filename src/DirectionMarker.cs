/*
 * Switches between two yaw rotations and two marker transforms on each call of SwitchDirection.
 * Awake keeps the object's x and z angles and starts on the first pair. Each switch also places
 * the wisp's NavMeshAgent at this object and sends it to the newly selected marker.
 */
using UnityEngine;
using UnityEngine.AI;

public class DirectionMarker : MonoBehaviour
{
    private bool isFirstMarker = true;
    public float firstYRotation;
    public float secondYRotation;
    public Transform firstMarker;
    public Transform secondMarker;

    //just a visual because wisp is cool
    public Transform wisp;
    /// <summary>
    /// Looked up in Awake, so the wisp needs a NavMeshAgent before SwitchDirection runs.
    /// </summary>
    private NavMeshAgent wispAgent;

    Quaternion fRot;
    Quaternion sRot;

    [HideInInspector]
    public Transform currentMarker;
    private void Awake()
    {
        Vector3 oRot = transform.rotation.eulerAngles;
        fRot = Quaternion.Euler(oRot.x, firstYRotation, oRot.z);
        sRot = Quaternion.Euler(oRot.x, secondYRotation, oRot.z);
        currentMarker = firstMarker;
        transform.rotation = fRot;

        wispAgent = wisp.GetComponent<NavMeshAgent>();
    }

    public void SwitchDirection()
    {
        if (isFirstMarker)
        {
            isFirstMarker = false;
            transform.rotation = sRot;
            currentMarker = secondMarker;

            //to move the wisp (cuz it's cool)
            wisp.position = transform.position;
            wispAgent.SetDestination(currentMarker.position);
        }
        else
        {
            isFirstMarker = true;
            transform.rotation = fRot;
            currentMarker = firstMarker;

            //to move the wisp (cuz it's cool)
            wisp.position = transform.position;
            wispAgent.SetDestination(currentMarker.position);
        }
    }
}
