/*
 * When an object tagged Player enters the trigger, adds coinValue to both GM and GMChallenge
 * scores, spawns coinEffect at the coin for three seconds, then destroys the coin.
 */
using UnityEngine;

public class CoinPickup : MonoBehaviour 
{
	public Transform coinEffect;
	public int coinValue;
	
	public CoinPickup()
	{
		coinValue = 1;
	}

	public static int currentScore;
	void OnTriggerEnter(Collider info)
	{
		if(info.tag == "Player")
		{
			GM.currentScore = GM.currentScore + coinValue;
            GMChallenge.currentScore = GMChallenge.currentScore + coinValue;
			Transform coinIns = (Transform)Instantiate(coinEffect, this.transform.position, this.transform.rotation);
			Destroy (coinIns.gameObject, 3);
			
			//hide coin
			Destroy(this.gameObject);
		}
	}
}
