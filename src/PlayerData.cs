/*
 * Serializable holder for a length value and a map of integer keys to strings.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;


[Serializable]
class PlayerData
{
    public int length = 8;
    public Dictionary<int, string> scores = new Dictionary<int, string>();
}
