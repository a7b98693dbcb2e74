/*
 * Moves the player between POIs with a NavMeshAgent and tracks which POI it stands at. SetTarget
 * clears currentPoi and sets the agent's destination; Update detects arrival and then makes the
 * goal current, which also updates the location shown by TopController. Update also eases the main
 * camera's height each frame, to 1 for a crouch action POI and otherwise to 1.7. goal, agent and
 * Instance are static and shared by every instance.
 */
using UnityEngine;
using UnityEngine.AI;

public class MovementController : MonoBehaviour
{
    public POI currentPoi;

    public static POI goal;

    public static NavMeshAgent agent;

    public static MovementController Instance;

    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        SetCurrentPOI(currentPoi);
    }

    void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (goal != null)
        {
            if (!agent.pathPending)
            {
                // Arrival needs the path to be computed, the agent within stopping distance, and
                // either no path left or zero velocity.
                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                    {
                        Debug.Log("Path completed.");
                        SetCurrentPOI(goal);
                        goal = null;
                    }
                }
            }
        }


        if (actionPoi != null)
        {
            Vector3 cameraPosition = Camera.main.transform.position;
            if (actionPoi.crouch)
            {
                cameraPosition.y = 1f;

            }
            else
            {
                cameraPosition.y = 1.7f;
            }
            // t is 5*deltaTime; at 60 fps that is about 0.083, so each frame closes roughly 8% of
            // the remaining height gap.
            Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, cameraPosition, 5f * Time.deltaTime);
        }
        else
        {
            Vector3 cameraPosition = Camera.main.transform.position;
            cameraPosition.y = 1.7f;
            Camera.main.transform.position = Vector3.Slerp(Camera.main.transform.position, cameraPosition, 5f * Time.deltaTime);
        }

    }

    private void SetCurrentPOI(POI poi)
    {
        TopController.SetLocation(poi.name);
        currentPoi = poi;
    }

    public static void SetTarget(POI target)
    {
        // currentPoi stays null while travelling, which hides child POIs in POI.Update until
        // arrival.
        Instance.currentPoi = null;
        Debug.Log("Setting target: " + target);
        goal = target;
        agent.destination = target.transform.position;
    }

    public POI actionPoi = null;
}
