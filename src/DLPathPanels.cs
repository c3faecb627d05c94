/*
 * Draws a path through a shared scene LineRenderer while this panel is enabled, using pathObject's
 * children as the points, and clears the line on disable.
 */
using UnityEngine;

public class DLPathPanels : MonoBehaviour
{
    public Transform pathObject;
    private Transform[] linePath;
    private LineRenderer lr;

    void Awake()
    {
        linePath = new Transform[pathObject.transform.childCount];
        for (int i = 0; i < linePath.Length; i++)
        {
            // Children are read in hierarchy order, which sets the order of the drawn points.
            linePath[i] = pathObject.transform.GetChild(i);
        }
    }

    void OnEnable()
    {
        lr = GameObject.Find("LineRenderer").GetComponent<LineRenderer>();
        lr.positionCount = linePath.Length;

        for (int i = 0; i < linePath.Length; i++)
        {
            lr.SetPosition(i, linePath[i].position);
        }
    }

    void OnDisable()
    {
        lr.positionCount = 0;
    }
}
