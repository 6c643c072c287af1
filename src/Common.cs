/*
 * Maps each LaserColor, by its integer value, to the colour at that index in colors; Rainbow maps
 * to white.
 */
using UnityEngine;

public class Common {
    public enum LaserColor {
        Yellow,
        Green,
        Blue,
        Red,
        Rainbow
    }

    public static Color[] colors = {
        Color.yellow,
        Color.green,
        new Color(0.1f, 0.1f, 1.0f),
        Color.red,
        Color.white
    };
}
