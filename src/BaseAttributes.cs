/*
 * Stores a base's durability and registers the object with the game state as a red or blue SAM or
 * base.
 */
using UnityEngine;
public class BaseAttributes : MonoBehaviour {
	public float durability;
	public float getDurability(){
		return durability;
	}

	public void setDurability(float x){
		durability = x;
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void addToList(){
		GameObject gameStateObj = GameObject.FindWithTag("GameController");
		// Does nothing when no object is tagged GameController.
		if(gameStateObj == null){ return; }
		GameState state = gameStateObj.GetComponent<GameState>();
		// Any team other than Red is filed as blue; a tag containing "SAM" picks the SAM list.
		if(gameObject.GetComponent<Attributes>().team == GameState.Team.Red){
			if(tag.Contains("SAM")){
				state.addRedSam(gameObject);
			}else{
				state.addRedBase(gameObject);
			}
		} else {
			if(tag.Contains("SAM")){
				state.addBlueSam(gameObject);
			}else{
				state.addBlueBase(gameObject);
			}
		}
	}
}
