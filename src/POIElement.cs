/*
 * Screen marker for one POI. Start builds an "actions" child with one button per POI action laid
 * out in a circle, and hooks a pointer-down on the marker that toggles clicked and, for Move POIs,
 * starts walking there. Each frame Update follows the POI's visible flag and puts the marker at
 * the POI's screen point. While clicked, Update opens the action ring, hides actions whose
 * requirements fail and spaces the rest evenly. Clicking an action button clears clicked, which
 * closes the ring on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class POIElement : MonoBehaviour
{
    public POI poi;
    public bool clicked;
    public bool visible;

    /// <summary>
    /// Every marker adds itself in Awake and leaves in OnDestroy; the list lets one marker deselect
    /// all others.
    /// </summary>
    public static List<POIElement> uiElements = new List<POIElement>();

    /// <summary>
    /// Stays -1 until CreateActions runs, so every GetChild on it needs Start to have run.
    /// </summary>
    private int actionsSiblingIndex = -1;

    void Awake()
    {
        uiElements.Add(this);
    }

    void OnDestroy()
    {
        uiElements.Remove(this);
    }

    void Start()
    {
        CreateActions();

        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entryClick = new EventTrigger.Entry();
        entryClick.eventID = EventTriggerType.PointerDown;

        entryClick.callback.AddListener((eventData) =>
        {
            // An Action POI only toggles clicked, which opens or closes its ring in Update.
            clicked = !clicked;
            switch (poi.poiType)
            {
                case POIType.Action:
                    break;
                case POIType.Move:
                    MovementController.SetTarget(poi);
                    break;
            }

        });
        trigger.triggers.Add(entryClick);
    }

    void Update()
    {


        if (poi == null)
        {
            // Unity's overloaded equality makes a destroyed POI compare equal to null, so the
            // marker removes itself once its POI is gone.
            Destroy(gameObject);
            return;
        }

        visible = poi.visible;

        if (poi.visible)
        {
            // make sure visible
            transform.GetChild(0).gameObject.SetActive(true);
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(poi.transform.position);

            // Subtracting half the screen size maps the screen centre to (0,0), e.g. (960,540) on
            // 1920x1080; this fits a parent whose origin is at the screen centre, in pixels.
            transform.localPosition = new Vector3(screenPoint.x - Screen.width / 2, screenPoint.y - Screen.height / 2);

            if (clicked)
            {
                // Lets MovementController apply this POI's crouch camera height.
                MovementController.Instance.actionPoi = poi;

                // The ring is rebuilt only on the frame it goes from hidden to shown.
                if (!transform.GetChild(actionsSiblingIndex).gameObject.activeInHierarchy)
                {
                    // Every marker's clicked is cleared, this one included, and then set again
                    // here, so any other open ring closes on the next frame.
                    uiElements.ForEach(s => s.clicked = false);

                    clicked = true;
                    transform.GetChild(actionsSiblingIndex).gameObject.SetActive(true);

                    int numberOfRequirementsMet = 0;

                    // Child i matches poi.actions[i] because CreateActions instantiated them in
                    // that order.
                    for (int i = 0; i < transform.GetChild(actionsSiblingIndex).childCount; i++)
                    {
                        transform.GetChild(actionsSiblingIndex).GetChild(i).gameObject.SetActive(false);
                        bool requirementsMet = true;

                        // Null requirements make the action always available, and an empty array
                        // passes too because the loop never runs.
                        if (poi.actions[i].requirements != null)
                        {
                            foreach (POIState req in poi.actions[i].requirements)
                            {
                                if (!GameState.CheckState(req))
                                {
                                    requirementsMet = false;
                                }
                            }
                            if (requirementsMet)
                            {
                                transform.GetChild(actionsSiblingIndex).GetChild(i).gameObject.SetActive(true);
                                numberOfRequirementsMet++;
                            }
                        }
                        else
                        {
                            transform.GetChild(actionsSiblingIndex).GetChild(i).gameObject.SetActive(true);
                            numberOfRequirementsMet++;
                        }
                    }

                    if (numberOfRequirementsMet > 0)
                    {
                        // Example: 3 of 5 actions available gives 120 degrees, placing them at
                        // (100,0), (-50,86.6) and (-50,-86.6).
                        float degrees = 360f / numberOfRequirementsMet;
                        int placeNumber = 0;
                        for (int i = 0; i < transform.GetChild(actionsSiblingIndex).childCount; i++)
                        {
                            if (transform.GetChild(actionsSiblingIndex).GetChild(i).gameObject.activeInHierarchy)
                            {
                                CalculateActionPosition(degrees, placeNumber, transform.GetChild(actionsSiblingIndex).GetChild(i).gameObject);
                                placeNumber++;
                            }
                        }
                    }
                }
            }
            else
            {
                if (transform.GetChild(actionsSiblingIndex).gameObject.activeInHierarchy)
                {
                    transform.GetChild(actionsSiblingIndex).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // hide
            clicked = false;
            // All children are hidden, the marker graphic at index 0 and the action ring alike.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    private void CreateActions()
    {

        // create actions context
        GameObject actionsContext = new GameObject("actions");
        actionsContext.transform.parent = transform;
        // The ring is centred on the marker, so action positions are offsets from it.
        actionsContext.transform.position = transform.position;
        actionsContext.transform.rotation = transform.rotation;

        actionsSiblingIndex = actionsContext.transform.GetSiblingIndex();

        // create actions
        float degrees = 0;
        // The zero-action branch avoids dividing by zero.
        if (poi.actions.Length == 0)
        {
            degrees = 0;
        }
        else
        {
            // Integer division: 7 actions give 51 degrees, not 51.43.
            degrees = 360 / poi.actions.Length;
        }
        for (int i = 0; i < poi.actions.Length; i++)
        {
            // A for-loop variable is shared by all iterations, so this copy gives each listener
            // its own index.
            int actionIndex = i;
            Debug.Log("Creating " + poi.actions[actionIndex] + " - Index:" + actionIndex);
            GameObject go = Instantiate(poi.actions[actionIndex].ActionUIItem, actionsContext.transform);

            // relative position for each action
            CalculateActionPosition(degrees, i, go);

            EventTrigger trigger = go.GetComponent<EventTrigger>();
            EventTrigger.Entry entryClick = new EventTrigger.Entry();
            entryClick.eventID = EventTriggerType.PointerDown;

            entryClick.callback.AddListener((eventData) =>
            {
                // Clearing clicked closes the ring on the next Update.
                clicked = false;
                poi.actions[actionIndex].Action();
            });
            trigger.triggers.Add(entryClick);
        }
    }

    /// <summary>
    /// Places an action at radius 100 from the centre, at index*degrees counter-clockwise from +x:
    /// with 90 degrees, indexes 0..3 land at (100,0), (0,100), (-100,0) and (0,-100).
    /// </summary>
    private static void CalculateActionPosition(float degrees, int index, GameObject actionGameObject)
    {
        Vector3 newPosition = Vector3.zero;
        newPosition.x = 100f * Mathf.Cos(index * degrees * Mathf.Deg2Rad);
        newPosition.y = 100f * Mathf.Sin(index * degrees * Mathf.Deg2Rad);
        actionGameObject.transform.localPosition = newPosition;
    }
}
