/*
 * Plays out the player's death. A controller rumble that fades over 50 frames runs alongside a
 * 3-second wait, after which the game ends, the audio switches to the menu, the rumble stops and
 * this object is destroyed.
 */
using System.Collections;
using UnityEngine;

public class PlayerPostDeath : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(DeathCoroutine());
        StartCoroutine(VibrateController());
    }

    private IEnumerator DeathCoroutine()
    {
        yield return new WaitForSeconds(3);
        // The UI and the audio script are both optional, and each step is skipped when its object
        // is missing.
        if (UIObjects.globalInstance != null)
        {
            UIObjects.globalInstance.EndGame();
        }

        Audio audioscript = FindObjectOfType<Audio>();
        if (audioscript != null) { audioscript.GameToMenu(); }

        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0, 0);
        Destroy(this.gameObject);
    }

    private IEnumerator VibrateController()
    {
        for (int i = 0; i < 50; ++i)
        {
            float vibration = ((50 - i) / 50.0f) * 1;
            XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, vibration, vibration);
            yield return new WaitForEndOfFrame();
        }
        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0, 0);
    }
}
