/*
 * Sets up a companion character that, once the game logic and its CharacterMain are ready, records
 * its starting health scaled by the level multiplier. When it dies, it switches to ragdoll and
 * becomes inactive. It then announces that it is unconscious and hands the revive to the base
 * inactive routine, giving it a 15 second delay and the recorded health.
 */
using System.Collections;
using UnityEngine;

public class CompanionCharacterController : RootCharacterController
{
	/// <summary>
	/// Stays 0 until StartProcess completes, so a death before then passes 0 as the revive health.
	/// </summary>
	private float startHealth;

	protected override void Start()
	{
		base.Start();
		base.StartCoroutine(this.StartProcess());
	}

	private IEnumerator StartProcess()
	{
		yield return new WaitWhile(() => MainInGameLogic.GetInstance() == null);
		CharacterMain charMainComp = base.GetComponent<CharacterMain>();
		// Polled every 0.1 s rather than every frame, because the flag is set elsewhere with no
		// event to wait on.
		while (!charMainComp.amIInitialized)
		{
			yield return new WaitForSeconds(0.1f);
		}
		this.startHealth = MainInGameLogic.GetInstance().HealthLevelMultiplier(charMainComp.InitialCharacterHealth);
		yield break;
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void Die()
	{
		// Deaths while already inactive are ignored, so the ragdoll and the revive coroutine start
		// only once per knock-out.
		if (this.characterState != CharacterStates.Active)
		{
			return;
		}
		this.TurnRegDoll(true);
		base.SetPlayerState(CharacterStates.Inactive);
		base.StartCoroutine(this.InactiveAction(15f, this.startHealth));
	}

	public override IEnumerator InactiveAction(float persDeadDelay, float reviveHealth)
	{
		EventManager.Invoke(new EventManager.SimpleEvent(EventManager.SimpleEvent.EventType.CompanionUnconscious, base.gameObject, string.Empty));
		// The base routine runs as its own coroutine, so this override finishes after 0.1 s while
		// the revive countdown carries on.
		base.StartCoroutine(base.InactiveAction(persDeadDelay, reviveHealth));
		yield return new WaitForSeconds(0.1f);
		yield break;
	}
}
