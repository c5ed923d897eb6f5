using UnityEngine;
using System.Collections;

public class WeaponMovement : MonoBehaviour {
	private GameState state;
	private GameObject target;
	private Vector3 tarPos;
	private WeaponAttributes atts;
	private float speed;

	public GameObject hitExplosion;
	public GameObject missExplosion;
	
	void Start () {
		atts = gameObject.GetComponent<WeaponAttributes>();
		state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
		speed = atts.speed;
	}
	
	void Update () {
	}
	
	private IEnumerator shoot(){ 
	//shoot is a coroutine because it moves the bullets world position over time instead of instantaneously
		Utilities.coroutinesRunning = Utilities.coroutinesRunning+1;
		// MoveTowards lands exactly on tarPos, so exact equality ends the loop.
		while(Vector3.Distance(transform.position, tarPos) != 0){
			transform.position = Vector3.MoveTowards(transform.position, tarPos, speed * Time.deltaTime);
			yield return null;
		}
		// A hit needs the target still present and still exactly at the aim point; a miss aim 2
		// units higher, or a target that moved, shows the miss explosion.
		if(target != null && target.transform.position == tarPos){
			if(target.GetComponent<Attributes>().team == GameState.Team.Red){
				if(target.tag.Contains("Air ")){
					state.redUnitDestroyed(target);
				}else{
					state.redGroundDestroyed(target);
				}
			}else{
				if(target.tag.Contains("Air ")){
					state.blueUnitDestroyed(target);
				}else{
					state.blueGroundDestroyed(target);
				}
			}
			Instantiate(hitExplosion, gameObject.transform.position, Quaternion.identity);
			Destroy(target);
			// Destroy only takes effect after this frame, so target still compares to the
			// selection here.
			if(target == state.getSelected()){
				state.setSelected(null);
			}
		}else{
			Instantiate(missExplosion, gameObject.transform.position, Quaternion.identity);
		}
		Destroy(gameObject);
		Utilities.coroutinesRunning = Utilities.coroutinesRunning-1;
	}
	
	/*	
		For simplicity, setting the attributes of the weapon is done in the other class
		(in this case in WeaponAttributes, but in others where needed)
	*/
	
	public void setTarget(GameObject obj, Vector3 pos){
		target = obj;
		tarPos = pos;
		// Started by name so the coroutine can be stopped by name.
		StartCoroutine("shoot");
	}
}
