using UnityEngine;

/// <summary>
/// Destroys its GameObject waitBeforeDestroy seconds after Start runs.
/// </summary>
public class DLDestroyAfterTime : MonoBehaviour
{
    public float waitBeforeDestroy = 3f;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, waitBeforeDestroy);
    }

}
