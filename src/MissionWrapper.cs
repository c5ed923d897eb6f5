/*
 * A component that lets a scene object carry a MissionInfo.
 */
using UnityEngine;

public class MissionWrapper:MonoBehaviour{
    public MissionInfo info;
}
