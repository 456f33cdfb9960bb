using System;
using UnityEngine;

public class Gag : MonoBehaviour
{
	public AudioSource source;

	public AudioClip audioClip;

	private void Start()
	{
		base.InvokeRepeating("mf", 3f, (float)UnityEngine.Random.Range(7, 12));
		PlayerCharacterController playerController = MainController.instance.GetPlayerController();
		MobAI component = base.GetComponent<MobAI>();
		component.globalDefendOrFollowTarget = playerController.transform;
	}

	private void Update()
	{
	}

	private void mf()
	{
		this.source.PlayOneShot(this.audioClip);
		MobAI component = base.GetComponent<MobAI>();
		component.SetNewMoveTargetPosition(base.transform.position + new Vector3((float)UnityEngine.Random.Range(-40, 40), 0f, (float)UnityEngine.Random.Range(-40, 40)), -1f);
	}
}
