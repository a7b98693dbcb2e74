using UnityEngine;
using UnityEngine.UI;

public class ClickOrTapClose : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Requires a Text component on the same object; its text is replaced at start.
        GetComponent<Text>().text = "Tap to Close";
    }
}
