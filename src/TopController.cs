/*
 * Holds the UI elements for a status line and a resizable message box, and exposes them through
 * static methods that reach them via one shared instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TopController : MonoBehaviour
{

    public static TopController Instance;

    public Text statusText;


    public RectTransform  messageBox;

    public Text messageText;

    public GameObject settingsBox;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Awake()
    {
        // Every static method reads Instance, so a TopController must have woken before any of
        // them is called; a later one replaces it.
        Instance = this;

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static void SetLocation(string text)
    {
        Instance.statusText.text = text;
    }

    public static void ShowMessage(string message)
    {
        TextGenerator generator = new TextGenerator();
        // Measures the message at the text's current rect size to get the height it would need.
        TextGenerationSettings settings = Instance.messageText.GetGenerationSettings(Instance.messageText.rectTransform.rect.size);
        float newHeight = generator.GetPreferredHeight(message, settings);

        Debug.Log("Height should be: " + newHeight);

        // There are three bands: under 150 gives the small box, under 360 the tall box, and
        // anything larger grows the text area to the height plus 50. For example, 500 gives 550
        // while the box stays 400 high.
        if(newHeight < 150)
        {
            Instance.messageBox.sizeDelta = new Vector2(1200, 200);
            Instance.messageText.transform.parent.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 150);
        }
        else if(newHeight < 360)
        {
            Instance.messageBox.sizeDelta = new Vector2(1200, 400);
            Instance.messageText.transform.parent.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 360);
        }
        else
        {
            Instance.messageBox.sizeDelta = new Vector2(1200, 400);
            Instance.messageText.transform.parent.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, newHeight + 50);
        }
        Instance.messageText.text = message;
        Instance.messageBox.gameObject.SetActive(true);
    }
}
