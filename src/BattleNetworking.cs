/*
 * Relays combat and turn events between networked players through Unity RPCs on this object's
 * networkView. Received events are applied to the scene and to the GameState found by the
 * GameController tag. The call methods send shots and turn changes. The RPC handlers look units up
 * by NetworkViewID, drive their shooting or movement components, and update missile counts or
 * advance the turn.
 */
using UnityEngine;

public class BattleNetworking : MonoBehaviour {
	   
	private GameState state;

	// Use this for initialization
	void Start () {
		// Handlers that use state depend on this lookup having already run in Start.
		state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
	}
	
	/* Messages from clients to the server */ 
	[RPC]
	void AircraftLoaded()
	{
		state.GetComponent<InitializeMap>().OtherAircraftLoaded();
	}
	[RPC]
	void GroundLoaded()
	{
		state.GetComponent<InitializeMap>().OtherGroundLoaded();
	}

	/* Messages from the server to all clients */
	public void callNetShoot(NetworkViewID shooter, NetworkViewID target, int weaponIndex, int hit)
	{
		// Others excludes the sender, so the shot replays only on remote peers. The hit flag
		// travels as an int, and the handler reads 1 as a hit.
		networkView.RPC("NetShoot", RPCMode.Others, shooter, target, weaponIndex, hit);
	}
	public void callTurnIncrement()
	{
		// All includes the sender, so every peer, this one too, runs NetTurnIncrement.
		networkView.RPC("NetTurnIncrement", RPCMode.All);
	}
	public void callNetSamShoot(NetworkViewID shooter, NetworkViewID target, int hit)
	{
		networkView.RPC("NetSamShoot", RPCMode.Others, shooter, target, hit);
	}

	/* Messages to send actions from clients to server */
	[RPC]
	void NetShoot(NetworkViewID shooter, NetworkViewID target, int weaponIndex, int hit)
	{
		NetworkView shooterView = NetworkView.Find(shooter);
		NetworkView targetView = NetworkView.Find(target);
		AircraftShoot shoot = shooterView.gameObject.GetComponent<AircraftShoot>();
		shoot.ShootWeapon(targetView.gameObject, (hit == 1), weaponIndex);
		
		// The receiver counts the missile for the opposite team: a client (Red) records it as
		// blue, and a server records it as red.
		if (Network.isClient)
		{
			state.blueMissileFired();
		}
		else
		{
			state.redMissileFired();
		}
	}
	
	[RPC]
	void NetSamShoot(NetworkViewID shooter, NetworkViewID target, int hit)
	{
		NetworkView shooterView = NetworkView.Find(shooter);
		NetworkView targetView = NetworkView.Find(target);
		SAMShoot shoot = shooterView.gameObject.GetComponent<SAMShoot>();
		shoot.shootAtTarget(targetView.gameObject, (hit == 1));
	}
	
	[RPC]
	void NetMove(NetworkViewID unit, Vector3 position)
	{
		NetworkView unitView = NetworkView.Find(unit);
		unitView.gameObject.GetComponent<AircraftMovement>().WaitAndFly(position); 
	}
	
	[RPC]
	void NetDestroy(NetworkViewID unit)
	{
	}
	
	[RPC]
	void NetTurnIncrement()
	{
		state.turnIncrement();
	}
}
