using UnityEngine;
using UnityEngine.AI;

public class CharacterRandomWalk : MonoBehaviour
{
    Animator anim;
    NavMeshAgent agent;
    GameObject[] points;

    float waitTime = -1;

    SpriteRenderer sr;

    private Quaternion oriRot;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        agent = GetComponent<NavMeshAgent>();
        sr = GetComponentInChildren<SpriteRenderer>();

        //remember the original rotation of the visual child
        oriRot = transform.GetChild(0).rotation;

        // At least one object tagged "Waypoint" must exist. The integer Random.Range excludes its
        // max, so the index stays in range.
        points = GameObject.FindGameObjectsWithTag("Waypoint");
        agent.SetDestination(points[Random.Range(0, points.Length)].transform.position);
    }

    // Update is called once per frame
    void Update()
    {
        //Always set the rotation (waypoint somehow disturb this)
        transform.GetChild(0).rotation = oriRot;

        //Try to mirror character.
        if(agent.destination.z > transform.position.z)
        {
            // Facing is judged along world z only.
            sr.flipX = true;
        }
        else
        {
            sr.flipX = false;
        }

        //destination reached, stop and wait for a bit
        // A path still being found has no remaining distance yet.
        if (!agent.pathPending && agent.remainingDistance < .3f && !agent.isStopped)
        {
            // The !isStopped check makes this run once per arrival instead of every frame.
            agent.isStopped = true;
            anim.SetBool("idle", true);
            // Integer Random.Range gives a wait of 2, 3 or 4 seconds.
            waitTime = Random.Range(2, 5);
        }

        //count down until 0, then move 
        if(waitTime >= 0f)
        {
            waitTime -= Time.deltaTime;
        }

        // The starting waitTime of -1 means no wait before the first walk.
        if(waitTime < 0f && agent.isStopped)
        {
            agent.isStopped = false;
            anim.SetBool("idle", false);
            agent.SetDestination(points[Random.Range(0, points.Length)].transform.position);
        }
    }
}
