/*
 * Holds the scene name that a level button loads when clicked.
 */
using UnityEngine;

public class GameLevelItem : MonoBehaviour {
    public string SceneName;
}
