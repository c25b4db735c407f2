/*
 * Lets a tester drive nav mesh agents with the mouse and keyboard. Start puts a UICamera on the
 * main camera in 3D world mode and adds a huge flat collider at the origin, so clicks on it reach
 * OnClickTerrain, which projects the click onto the ground plane and sends the selected agent
 * there. Tab switches between the blue and red teams, keys 1 to 4 pick an agent from the current
 * team, and Space stops or resumes the selected agent. Every frame, blue2's remaining distance is
 * logged while it is positive.
 */
using UnityEngine;

public class navtest : MonoBehaviour
{
    public GameObject blue1;
    public GameObject blue2;
    public GameObject blue3;
    public GameObject blue4;
    public GameObject red1;
    public GameObject red2;
    public GameObject red3;
    public GameObject red4;

    Camera mCamera;
    GameObject mController;
    bool mControllingBlue;
    bool mPause;

    private void OnClickBlock(GameObject go)
    {
        Debug.LogError("block");
        // Clicking the object named block sends the selected agent to the fixed point (0, 25, 0).
        mController.GetComponent<NavMeshAgent>().SetDestination(new Vector3(0f, 25f, 0f));
    }

    private void OnClickTerrain(GameObject go)
    {
        Debug.LogError("terrain");
        Vector3 vHit;
        if (raytraceBattleField(UICamera.currentTouch.pos, out vHit))
        {
            NavMeshPath path = new NavMeshPath();
            mController.GetComponent<NavMeshAgent>().CalculatePath(vHit, path);
            mController.GetComponent<NavMeshAgent>().SetDestination(vHit);
            Debug.LogError(mController.GetComponent<NavMeshAgent>().pathStatus);
        }
    }
    /// <summary>
    /// All three points have y = 0, so the plane is the ground plane y = 0. For a ray from (0, 10,
    /// 0) pointing straight down, u is 10 and the hit is (0, 0, 0). The method returns false when
    /// the ray runs parallel to the plane or points away from it.
    /// </summary>
    public static bool Raycast(Ray ray, out Vector3 vHit)
    {
        vHit = Vector3.zero;
        float u;
        Plane p = new Plane(Vector3.right,
            Vector3.forward,
            Vector3.left);
        if (p.Raycast(ray, out u))
        {
            vHit = ray.origin + ray.direction * u;
            return true;
        }
        return false;
    }
    private bool raytraceBattleField(Vector2 screenPos, out Vector3 hit)
    {
        Ray ray = mCamera.ScreenPointToRay((Vector3)screenPos);
        return Raycast(ray, out hit);
    }

    private void showControlling()
    {
        Debug.LogError("controlling " + (!mControllingBlue ? "red" : "blue"));
    }

    void Start()
    {
        GameObject camera = GameObject.Find("Main Camera");
        mCamera = camera.camera;
        UICamera uic = camera.AddComponent<UICamera>();
        uic.eventType = UICamera.EventType.World_3D;

        GameObject fillScreen = new GameObject("terrainCollider");
        fillScreen.transform.position = Vector3.zero;
        fillScreen.transform.rotation = Quaternion.identity;
        BoxCollider bc = fillScreen.AddComponent<BoxCollider>();
        // The zero height and 10000 width give a flat click target on the same y = 0 plane that
        // Raycast projects onto.
        bc.size = new Vector3(10000f, 0f, 10000f);
        bc.center = Vector3.zero;

        UIEventListener l = UIEventListener.Get(fillScreen);
        l.onClick += OnClickTerrain;

        mControllingBlue = true;
        mController = blue1;
        showControlling();
        if (GameObject.Find("block") != null)
        {
            UIEventListener ll = UIEventListener.Get(GameObject.Find("block"));
            ll.onClick += OnClickBlock;
        }
        // Starting as true makes the first Space press stop the agent; each later press alternates
        // between resume and stop.
        mPause = true;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Tab))
        {
            mControllingBlue = !mControllingBlue;
            showControlling();
        }

        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            // The choice uses the team set by Tab, so switching teams leaves the current agent
            // selected until a number key is pressed.
            mController = mControllingBlue ? blue1 : red1;
        }
        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            mController = mControllingBlue ? blue2 : red2;
        }
        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            mController = mControllingBlue ? blue3 : red3;
        }
        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            mController = mControllingBlue ? blue4 : red4;
        }
        if (Input.GetKeyUp(KeyCode.Space))
        {
            if (mPause)
            {
                mController.GetComponent<NavMeshAgent>().Stop(true);
            }
            else
            {
                mController.GetComponent<NavMeshAgent>().Resume();
            }
            mPause = !mPause;
        }

        if (blue2.GetComponent<NavMeshAgent>().remainingDistance > 0f)
        {
            Debug.LogError("blue2 moved " + blue2.GetComponent<NavMeshAgent>().remainingDistance);
        }
    }
}
