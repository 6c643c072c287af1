using UnityEngine;

/// <summary>
/// The clicked handler only looks up the UI object.
/// </summary>
public class StartGame : MonoBehaviour {
    public void OnClick()
    {
        UIObjects u = FindObjectOfType<UIObjects>();
    }
}
