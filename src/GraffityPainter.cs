/*
 * Runs the player's graffiti painting. PaintStart saves and holsters the current weapon and
 * disables controls. A coroutine then turns the camera until it faces the graffiti's forward
 * direction. After that, Update fades in the "Paint" animator layer and advances progress for one
 * second. When progress completes, or on cancel, the layer weight fades back to zero. At zero,
 * controls, the saved weapon and a null animator are restored. The character's death event cancels
 * any painting in progress.
 */
using System.Collections;
using ThirdPersonCover;
using UnityEngine;

public class GraffityPainter : MonoBehaviour
{
	private int savedWeaponindex;

	/// <summary>
	/// Weight of the "Paint" layer. Update moves it toward the target at changeLayerSpeed per
	/// second, so a full fade takes one second.
	/// </summary>
	private float currentPaintAnimatorWeight;

	private float targetPainAnimatorWeight;

	private float changeLayerSpeed = 1f;

	private const float paintSpeed = 1f;

	/// <summary>
	/// Runs from 0 to 1, and reaching 1 ends the painting.
	/// </summary>
	private float progress;

	private GraffityObject graffityObject;

	private Animator animator;

	private bool isPainting;

	/// <summary>
	/// True while the camera is still turning toward the graffiti, between PaintStart and the start
	/// of painting.
	/// </summary>
	private bool waitingForPainting;

	private void Start()
	{
		this.SubscribeCharacterDeath();
	}

	private void Update()
	{
		float direction = Mathf.Sign(this.targetPainAnimatorWeight - this.currentPaintAnimatorWeight);
		if (direction == 0f || this.animator == null)
		{
			return;
		}
		this.currentPaintAnimatorWeight += Time.deltaTime * this.changeLayerSpeed * direction;
		if (this.currentPaintAnimatorWeight >= 1f)
		{
			this.currentPaintAnimatorWeight = (this.targetPainAnimatorWeight = 1f);
		}
		// Restoring happens only once the fade-out reaches zero. Skipping it while waiting keeps a
		// camera turn in progress from restoring controls early.
		if (this.currentPaintAnimatorWeight <= 0f && !this.waitingForPainting)
		{
			this.currentPaintAnimatorWeight = (this.targetPainAnimatorWeight = 0f);
			MainController.instance.TurnOnControlls();
			this.animator.SetLayerWeight(this.animator.GetLayerIndex("Paint"), this.currentPaintAnimatorWeight);
			// Setting the animator to null halts further fading until the next painting assigns it
			// again.
			this.animator = null;
			base.GetComponent<CharacterMotor>().InputWeapon(this.savedWeaponindex, true);
			Debug.Log("Painiting is done", false, null);
		}
		if (this.animator != null)
		{
			this.animator.SetLayerWeight(this.animator.GetLayerIndex("Paint"), this.currentPaintAnimatorWeight);
		}
		if (this.isPainting)
		{
			this.graffityObject.SetProgress(this.progress);
			// With paintSpeed 1, progress rises by deltaTime, so painting takes one second. At 0.5
			// the graffiti shows half done.
			this.progress += Time.deltaTime / paintSpeed;
			if (this.progress >= 1f)
			{
				this.PaintStop();
				this.AddAchievement();
				this.graffityObject.FinishedPaining();
				this.isPainting = false;
			}
		}
	}

	public void DebugExit()
	{
		this.graffityObject.GetComponent<GraffityObject>().TriggerExit(MainController.instance.GetPlayer().GetComponent<Collider>());
	}

	public void PaintStart(GraffityObject _graffityObject)
	{
		// A second request while painting or turning is ignored.
		if (this.isPainting || this.waitingForPainting)
		{
			return;
		}
		this.progress = 0f;
		this.graffityObject = _graffityObject;
		this.waitingForPainting = true;
		CharacterMotor characterMotor = gameObject.GetComponent<CharacterMotor>();
		// In cover it backs out before touching the weapon or controls, so nothing needs
		// restoring.
		if (characterMotor.IsInCover)
		{
			this.waitingForPainting = false;
			return;
		}
		this.savedWeaponindex = characterMotor.GetCurentWeapon();
		// Index 0 unequips the weapon. The saved index is re-equipped when the layer fades out.
		characterMotor.InputWeapon(0, true);
		MainController.instance.TurnOffControlls();
		this.animator = gameObject.GetComponent<Animator>();
		this.animator.SetFloat("MovementInput", 0f);
		gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		base.StartCoroutine(this.PaintPreStartProcess());
	}

	private IEnumerator PaintPreStartProcess()
	{
		Vector2 speed = new Vector2(0.8f, 0.8f);
		Vector2 threshold = new Vector2(7f, 7f);
		Camera playerCamera = MainController.instance.GetPlayerCamera_camera();
		Vector3 startDirection = playerCamera.transform.forward;
		Vector3 endDirection = this.graffityObject.transform.forward;
		float time = Time.time;
		for (;;)
		{
			startDirection = playerCamera.transform.forward;
			endDirection = this.graffityObject.transform.forward;
			float deltaTime = Time.time - time;
			time = Time.time;
			Quaternion relRotation = Quaternion.FromToRotation(startDirection, endDirection);
			float yaw = relRotation.eulerAngles.y;
			// The Euler Y angle is in [0, 360), so it is mapped to (-180, 180]. For example, 350
			// becomes -10, which turns the camera the short way.
			yaw = ((yaw <= 180f) ? yaw : (yaw - 360f));
			Vector2 controllerValue = Vector2.zero;
			if (Mathf.Abs(yaw) > threshold.y)
			{
				float sign = Mathf.Sign(yaw);
				// Horizontal camera input of 0.8 per second toward the graffiti, scaled by the
				// time since the last step.
				controllerValue += new Vector2(sign * speed.x * deltaTime, 0f);
			}
			// Stops once the camera is within 7 degrees of the graffiti's facing.
			if (Mathf.Abs(yaw) < threshold.y)
			{
				break;
			}
			MainController.instance.CameraControllerChange(controllerValue);
			yield return new WaitForEndOfFrame();
		}
		Debug.Log("done", false, null);
		// Input is zeroed so the camera does not keep turning after the loop ends.
		MainController.instance.CameraControllerChange(Vector2.zero);
		this.isPainting = true;
		this.waitingForPainting = false;
		this.animator = base.gameObject.GetComponent<Animator>();
		this.graffityObject.SetVisual(false);
		this.currentPaintAnimatorWeight = 0f;
		this.targetPainAnimatorWeight = 1f;
		yield break;
	}

	public void PaintCancel()
	{
		if (this.isPainting)
		{
			this.isPainting = false;
			this.targetPainAnimatorWeight = 0f;
			this.animator.SetLayerWeight(this.animator.GetLayerIndex("Paint"), this.currentPaintAnimatorWeight);
			// Cancelling during painting fades the layer out through Update, which then restores
			// controls and the weapon.
			this.graffityObject.CancelPainting();
		}
		else if (this.waitingForPainting)
		{
			// While still turning, stopping the coroutine is enough, since painting has not
			// started and the layer weight is still zero.
			base.StopAllCoroutines();
			this.waitingForPainting = false;
			MainController.instance.CameraControllerChange(Vector2.zero);
		}
	}

	public void PaintStop()
	{
		if (!this.isPainting)
		{
			return;
		}
		this.targetPainAnimatorWeight = 0f;
	}

	private void AddAchievement()
	{
		MainInGameLogic.GetInstance().mainAchievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.PaintGraffity);
	}

	private void SubscribeCharacterDeath()
	{
		base.GetComponent<CharacterMain>().OnDieCharacterEvent += delegate
		{
			this.PaintCancel();
		};
	}
}
