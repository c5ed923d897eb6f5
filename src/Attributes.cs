/*
 * Unity component holding an object's team, view range and visibility flag, visible by default.
 */
using UnityEngine;

public class Attributes : MonoBehaviour {

    public GameState.Team team;
    public float viewRange;
    public bool isVisible = true;
}
