using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Title screen whose only action opens the level picker.
/// </summary>
public class StartScene : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void BtnPlayClick()
    {
        Common.ClickSound();

        // Scene name must match an entry in the build settings.
        SceneManager.LoadScene("LevelScene");
    }
}
