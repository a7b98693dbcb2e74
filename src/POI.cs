/*
 * Marks a point of interest and decides each frame whether its screen marker should show. Start
 * creates a marker from UIElementPrefab, or from POIController's default prefab, under the
 * POIController, and points each child POI back to this one as its parent. Update hides it while
 * the player stands here, when any state requirement fails CheckState, or, for a child POI, unless
 * the player is at its parent or at one of its own children. Otherwise it shows when in front of
 * the camera; POIElement reads visible.
 */
using UnityEngine;

public class POI : MonoBehaviour
{
    public POIElement UIElement;
    public GameObject UIElementPrefab;

    public POI parent;

    public POI[] children;

    public bool crouch = false;

    public POIType poiType;

    public POIAction[] actions;

    public POIState[] state;

    public bool visible;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.025f);
    }

    void Awake()
    {

    }

    void Start()
    {
        if (UIElement == null)
        {
            if (UIElementPrefab == null)
            {
                UIElementPrefab = POIController.Instance.POI_Prefab;
            }
            GameObject go = Instantiate(UIElementPrefab, POIController.Instance.transform);
            go.name = "POI - " + name;
            UIElement = go.GetComponent<POIElement>();
            UIElement.poi = this;
        }

        foreach (POI child in children)
        {
            child.parent = this;
        }
    }

    // Update is called once per frame
    void Update()
    {
        visible = true;

        if (MovementController.Instance.currentPoi == this)
        {
            visible = false;
            return;
        }

        // Every entry must hold; an empty array sets no condition.
        foreach (POIState poiState in state)
        {
            if (!GameState.CheckState(poiState))
            {
                visible = false;
                return;
            }
        }

        if (parent != null)
        {
            if ((MovementController.Instance.currentPoi == null))
            {
                visible = false;
                return;
            }
            else if (MovementController.Instance.currentPoi.parent == this)
            {
                //  do nothing
            }
            else if (MovementController.Instance.currentPoi != parent)
            {
                visible = false;
                return;
            }
        }

        Vector3 dirFromAtoB = (transform.position - Camera.main.transform.position);
        float dotProd = Vector3.Dot(Camera.main.transform.forward, dirFromAtoB);
        // The offset is not normalized, so 0.1 is in world units: a point 2 units ahead gives 2
        // and shows, and one beside or behind gives 0 or less and hides.
        if (dotProd > 0.1f)
        {
            if (!visible)
            {
                visible = true;
            }
        }
        else
        {
            if (visible)
            {
                visible = false;
            }
        }
    }
}
