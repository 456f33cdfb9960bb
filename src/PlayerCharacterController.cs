/*
 * Specializes the shared character controller for the single player character. Awake registers it
 * as a static instance. Every frame, Update enables the graffiti paint control only while a
 * paintable graffiti target is remembered. Weapon changes pass the reload control's round display
 * as the ammo callback. Fire rays start at the player camera instead of the character's eye ray,
 * and rotation speed grows with swipe speed. Dying here only makes the player inactive and turns
 * on the ragdoll; the base class Die would mark the character dead instead.
 */
using System;
using UnityEngine;

using ThirdPersonCover;

public class PlayerCharacterController : RootCharacterController
{
	private const float ROTATETHRESHOLD = 2;
	/// <summary>
	/// Set in Awake; a second player logs an error but still overwrites it, so the latest one wins.
	/// </summary>
	protected static PlayerCharacterController instance = null;
	protected Transform requestedCameraPosition;

	protected Transform requestedCameraAnchor;

	[Serializable]
	private class AnchorTransformProperties
	{
		[SerializeField]
		public MinMax MinMaxAnchorHeight;
		public float swipeSpeed;
	}


	[SerializeField]
	private AnchorTransformProperties NormalAnchor = new AnchorTransformProperties { MinMaxAnchorHeight = new MinMax(1, 2.6f), swipeSpeed = 1 };

	[SerializeField]
	private AnchorTransformProperties AimedAnchor = new AnchorTransformProperties { MinMaxAnchorHeight = new MinMax(1, 2.6f), swipeSpeed = 0.5f };


	/// <summary>
	/// Turns changes in aiming state into a one-shot step: SetOffset returns 1 when aiming starts,
	/// -1 when it stops and 0 while the state is unchanged. For example, calls with true, true,
	/// false return 1, 0, -1.
	/// </summary>
	private class RequestedCameraPositionOffset
	{
		private float deltaZ;

		private bool lastAimingState;
		public RequestedCameraPositionOffset()
		{
			lastAimingState = false;
		}

		public float SetOffset(bool _aimingState)
		{
			if (_aimingState == lastAimingState)
			{
				return 0;
			}
			else
			{
				lastAimingState = _aimingState;
				return lastAimingState ? 1 : -1;

			}
		}
	}

	private RequestedCameraPositionOffset zCameraOffset;

	public override HidingPlaceType possibleHiding
	{
		get
		{
			return _possibleHiding;
		}
		// Besides storing the value, this shows the "hide" control whenever any hiding place type
		// other than None is available.
		set
		{
			_possibleHiding = value;
			bool isVisible = _possibleHiding == HidingPlaceType.None ? false : true;
			MainController.instance.SetControlActive("hide", isVisible, true);
		}
	}


	GraffityObject graffityObject;


	protected override void Awake()
	{
		if (instance != null)
		{
			Debug.LogError("Another player found " + gameObject.name, false);
		}
		instance = this;
		base.Awake();
	}
	protected override void Start()
	{
		base.Start();
	}
	/// <summary>
	/// Input controllers are refreshed before the active check, so the paint control stays in sync
	/// even while the player is inactive.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		UpdateInputControllers();

		if (!NeedToUpdateThisObject())
		{
			return;
		}
	}


	private void FixedUpdate()
	{
	}


	protected override float GetRotateSpeedKFromSwipeSpeed(Vector3 _rotVector, float deltaTime)
	{
		// Swipe length per second, doubled, then clamped to 1..3. For example, a 0.01 swipe over
		// 0.02 s gives 0.5 * 2 = 1, and a 0.05 swipe gives 5, which is clamped to 3.
		float kSwipe = _rotVector.magnitude / deltaTime * 2;
		kSwipe = Mathf.Clamp(kSwipe, 1, 3);
		return kSwipe;
	}

	public override Ray GetFireRay()
	{
		GameObject playerCamera = MainController.instance.GetPlayerCameraObject();

		// The ray starts 0.5 units ahead of the camera and points where the camera looks, so shots
		// follow the view and not the character's eye ray.
		Vector3 firePos = playerCamera.transform.position + playerCamera.transform.forward * 0.5f;
		Ray firingRay = new Ray(firePos, playerCamera.transform.forward);

		return firingRay;
	}



	/// <summary>
	/// Whatever callback is passed, the reload control's DisplayRounds is supplied, so the HUD
	/// round counter always receives the ammo updates.
	/// </summary>
	public override void TakeWeapon(GameObject _weaponPrefab, Action<int, int> _method = null)
	{
		var res = MainController.instance.GetController("Reload");
		var reloadControll = res.GetComponent<ReloadController>();
		base.TakeWeapon(_weaponPrefab, reloadControll.DisplayRounds);
	}

	public override void TakeWeapon(string _weaponName, Action<int, int> _method = null)
	{
		var res = MainController.instance.GetController("Reload");
		var reloadControll = res.GetComponent<ReloadController>();
		base.TakeWeapon(_weaponName, reloadControll.DisplayRounds);
	}

	/// <summary>
	/// Goes straight to the motor's own cycling instead of the base class's name-based cycling
	/// through usable weapons.
	/// </summary>
	public override void CycleChangeWeapon(Action<int, int> _method = null)
	{
		characterMotor.CycleChangeWeapon();
	}


	private bool IsCameraLookingAlongPers(Vector3 _direction)
	{
		// Projects the eye look direction onto the plane whose normal is the character's right
		// axis. An angle under 20 degrees means the view points mostly along the character's
		// facing plane, not sideways.
		Vector3 projection = Vector3.ProjectOnPlane(eyeLookDirection.direction, transform.right);
		float angle = Vector3.Angle(projection, eyeLookDirection.direction);
		if (angle < 20f)
		{
			return true;
		}
		return false;
	}


	public override void Die()
	{
		// Only an active player can die here, so a player already made inactive by a previous
		// death does not re-trigger the ragdoll.
		if (characterState != CharacterStates.Active)
		{
			return;
		}

		SetPlayerState(CharacterStates.Inactive);
		TurnRegDoll(true);
	}



	public override void CanToPaintGraffity(bool _state, GraffityObject _graffity)
	{
		base.CanToPaintGraffity(_state, _graffity);
		MainController.instance.GetControllerByType(MainController.ControllerType.PaintGraffity).SetEnabled(_state);
		// Passing false clears the target even when a graffiti object is supplied.
		graffityObject = _state ? _graffity : null;
	}

	public override void BeginPaint()
	{
		base.BeginPaint();
		// Painting starts only if CanToPaintGraffity left a target and a GraffityPainter sits on
		// the same object.
		if (graffityObject != null)
		{
			var gp = GetComponent<GraffityPainter>();
			if (gp != null)
			{
				gp.PaintStart(graffityObject);
			}
		}
	}

	void UpdateInputControllers()
	{
		bool canPaint = graffityObject != null ? true : false;
		// Any exception from fetching or enabling the control is caught and logged, so the
		// per-frame update keeps running.
		try
		{
			MainController.instance.GetControllerByType(MainController.ControllerType.PaintGraffity).SetEnabled(canPaint);
		}
		catch
		{
			Debug.LogError("graffitycontr err in pl contr", true);
		}
	}

}
