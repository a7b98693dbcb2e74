using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainmenuController : MonoBehaviour
{
    public RectTransform loading;
    public RectTransform image;

    void Start()
    {
        
    }

    public void StartNewGame()
    {
        HideAll();
        // The old save is dropped, so the level begins a new game.
        File.Delete(Application.persistentDataPath + "/state.dat");
        // Loads the scene at build index 1, replacing the menu.
        SceneManager.LoadScene(1, LoadSceneMode.Single);
    }

    public void Continue()
    {
        HideAll();
        // The level continues the save.
        SceneManager.LoadScene(1, LoadSceneMode.Single);
    }

    public void HideAll()
    {
        // Iterating a RectTransform walks its direct children; loading is shown only if image has
        // at least one child.
        foreach (RectTransform item in image)
        {
            item.gameObject.SetActive(false);
            loading.gameObject.SetActive(true);
            
        }
    }
}
