using UnityEngine;

//Script for aircraft fuel

public class AircraftFuel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
