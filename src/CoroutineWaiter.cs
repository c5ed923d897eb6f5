/*
 * Defers a call until the shared counter Utilities.coroutinesRunning drops to zero, polling once
 * per frame. Each overload accepts a method of a different signature. The Action form calls its
 * method directly. The others build an IEnumerator from the given arguments and start it on the
 * GameState found by tag, so that coroutine runs on that object rather than inside this one. The
 * waiter advances only when run through StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System;

public class CoroutineWaiter
{
	public IEnumerator wait (Action method)
	{
		// If the counter never returns to zero, the deferred call never runs.
		while (Utilities.coroutinesRunning > 0) {
			yield return null;
		}
		
		method ();
	}
	
	public IEnumerator wait (Func<int, IEnumerator> method, int value)
	{
		while (Utilities.coroutinesRunning > 0) {
			yield return null;
		}
		
		GameState state = GameObject.FindWithTag ("GameController").GetComponent<GameState> ();
		state.StartCoroutine (method (value));
	}

	public IEnumerator wait (Func<Vector3, IEnumerator> method, Vector3 param)
	{
		while (Utilities.coroutinesRunning > 0) {
			yield return null;
		}
		
		GameState state = GameObject.FindWithTag ("GameController").GetComponent<GameState> ();
		state.StartCoroutine (method (param));
	}
	
	public IEnumerator wait (Func<AIPlane, GameObject, int, IEnumerator> method,AIPlane attacker,GameObject defender,int weaponIndex)
	{
		while (Utilities.coroutinesRunning > 0) {
			yield return null;
		}
		
		GameState state = GameObject.FindWithTag ("GameController").GetComponent<GameState> ();
		state.StartCoroutine (method (attacker,defender,weaponIndex));
	}
	
	public IEnumerator wait (Func<float, IEnumerator> method, float sec)
	{
		while (Utilities.coroutinesRunning > 0) {
			yield return null;
		}
		
		GameState state = GameObject.FindWithTag ("GameController").GetComponent<GameState> ();
		
		state.StartCoroutine (method (sec));
	}

	public IEnumerator wait (Func<AIPlane,GameObject,Vector3, IEnumerator> method,AIPlane plane,GameObject closestUnit,Vector3 flightLocation)
	{
		while (Utilities.coroutinesRunning > 0) {
			yield return null;
		}
		
		GameState state = GameObject.FindWithTag ("GameController").GetComponent<GameState> ();
		
		state.StartCoroutine (method (plane,closestUnit,flightLocation));
	}
}
