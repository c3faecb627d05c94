/*
 * Scales the object up by ten percent on MouseIn and restores its starting scale on MouseOut.
 */
using UnityEngine;

public class DLMapButtons : MonoBehaviour
{
    private Vector3 oriScale;
    void Start()
    {
        oriScale = this.transform.localScale;
    }

    public void MouseIn()
    {
        this.transform.localScale = oriScale * 1.1f;
    }

    public void MouseOut()
    {
        this.transform.localScale = oriScale;
    }
}
