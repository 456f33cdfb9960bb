/*
 * Makes a mob wander near the player while playing a sound. It sets the player as its follow
 * target, then every 7 to 11 seconds plays the clip and sends it to a random nearby point.
 */
using System;
using UnityEngine;

public class Gag : MonoBehaviour
{
	public AudioSource source;

	public AudioClip audioClip;

	private void Start()
	{
		// The integer Random.Range excludes its upper bound, so the repeat interval is a whole
		// number from 7 to 11 seconds, fixed once at start.
		base.InvokeRepeating("mf", 3f, UnityEngine.Random.Range(7, 12));
		PlayerCharacterController playerController = MainController.instance.GetPlayerController();
		base.GetComponent<MobAI>().globalDefendOrFollowTarget = playerController.transform;
	}

	private void Update()
	{
	}

	private void mf()
	{
		this.source.PlayOneShot(this.audioClip);
		// Picks a point up to 40 units away on X and Z at the mob's own height. The integer range
		// gives -40 to 39.
		base.GetComponent<MobAI>().SetNewMoveTargetPosition(base.transform.position + new Vector3(UnityEngine.Random.Range(-40, 40), 0f, UnityEngine.Random.Range(-40, 40)), -1f);
	}
}
