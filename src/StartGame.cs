using UnityEngine;

/// <summary>
/// The clicked handler starts the game through the UI object.
/// </summary>
public class StartGame : MonoBehaviour {
    public void OnClick()
    {
        FindObjectOfType<UIObjects>().StartGame();
    }
}
