using UnityEngine;
using UnityEngine.EventSystems;

public class DragCards : MonoBehaviour
{

    public Canvas canvas;
    Vector2 startPos;
    public GameObject unitToSpawn;
    Camera cam;
    Transform playerBase;
    public int unitCount = 1;

    void Start()
    {
        startPos = transform.position;
        cam = Camera.main;

        if (canvas == null)
        {
            canvas = FindObjectOfType<Canvas>();
        }

        //this to get the coords where the player will spawn their unit(s)
        playerBase = GameObject.Find("PlayerBase").transform;
    }

    /// <summary>
    /// Converts the pointer's screen position into the canvas's local space, then back to world, so
    /// the card follows the pointer in the canvas's own render mode.
    /// </summary>
    public void DragHandler(BaseEventData data)
    {
        PointerEventData pointerData = (PointerEventData)data;

        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, pointerData.position, canvas.worldCamera, out pos);

        transform.position = canvas.transform.TransformPoint(pos);
    }

    /// <summary>
    /// The drop point comes from Input.mousePosition, not the drag event. The card snaps back
    /// whether or not a unit was spawned.
    /// </summary>
    public void ReturnToStart()
    {
        RaycastHit hit;

        //create a raycast to see where is the player trying to drag the card(s)
        //if it fails, it will return to last position, as if nothing has happened
        //otherwise if it hits the object named "PlayerSpawnPoint", it will spawn the unit
        if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
        {
            // Matching is by object name, so renaming the spawn point stops all spawning.
            if(hit.transform.name == "PlayerSpawnPoint")
            {
                SpawnObject(hit.point);
            }
            
        }

        //and return to original position afterwards
        transform.position = startPos;

    }

    //allow spawning more unit from one card
    private void SpawnObject(Vector3 p_pos)
    {
        for(int i = 0; i < unitCount; i++)
        {
            // Delays are 0, 0.1, 0.2 s and so on; unitCount 3 spawns at 0, 0.1 and 0.2 s. A
            // unitCount of 0 or less spawns nothing.
            Invoke("CreateUnit", 0.1f * i);     
        }
    }

    //Want to allow multiple units to spawn from one spawn card
    //But if we spawn all of them at the same frame, the collider won't safely detect their presence from one another
    //Create the unit(s) one at a time by invoking the function with 0.1 second delay between terms should prevent it
    void CreateUnit()
    {
        //spawn an unit
        Instantiate(unitToSpawn, playerBase.position, Quaternion.identity);
    }
}
