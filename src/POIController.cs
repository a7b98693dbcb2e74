/*
 * Holds the default marker prefab and parent, reached through Instance.
 */
using UnityEngine;

public class POIController : MonoBehaviour
{
    public GameObject POI_Prefab;

    public static POIController Instance;

    void Awake()
    {
        Instance = this;
    }
}
