/*
 * Base controller for characters. It keeps little movement logic of its own and mostly forwards
 * input to the ThirdPersonCover CharacterMotor on the root object: movement, fire, throw, reload,
 * zoom, cover and weapon selection. Awake caches CharacterMain and the motor; Start caches the
 * audio source and spawns a footstep object. Die turns on the ragdoll through RagDollPhysX, marks
 * the motor dead, raises an NPC_Death event and may drop loot. InactiveAction is the revival path:
 * it waits, lets the motor get up and restores health. Weapon helpers resolve names against the
 * player's usable weapon resources and cycle through them, skipping the throw weapon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ThirdPersonCover;


/// <summary>
/// Active characters are updated. Inactive is what PlayerCharacterController.Die sets before
/// ragdolling, and InactiveAction returns from it; Dead is set by the base Die.
/// </summary>
public enum CharacterStates
{
	Active,
	Inactive,
	Dead

}



/// <summary>
/// Awake reads CharacterMain from this object without a null check, so it is required.
/// </summary>
[RequireComponent(typeof(CharacterMain))]
public class RootCharacterController : MonoBehaviour
{
	public GameObject DebugAim;
	private AudioSource audioSource;
	private FootStep footStep;
	public HidingPlaceType _possibleHiding;
	private HidingPlaceType cachedPossibleHiding;
	private GameObject _hidingPlace;



	public float rotateSpeed;
	const float MAXDEGREES = 360f;

	public Vector2 moveSpeed;

	protected Vector2 moveDirection;
	protected Vector3 directionAnchorDeltaPosition;//to smooth character controll



	protected Collider[] cachedCollides;
	protected Rigidbody[] cachedRbsComponets;

	protected Rigidbody myCachedRb;
	protected CharacterJoint[] cachedJoints;


	protected bool INeedToRotate;
	protected bool INeedToShoot;
	protected bool INeedToThrow;//bomber nades


	protected AnimationController animationController;
	public CharacterStates characterState;

	Vector3 lastPosition;
	Vector3 lastCalcVelocity;

	Ray calculatedFireRay;

	public Ray eyeLookDirection;//to replace eyelookdirection|



	public DestinationAnchor destinationAnchor;//movemment to part of animation

	protected DestinationAnchor normalPositionDestinationAnchor;
	protected DestinationAnchor fireDestinationAnchor;
	protected DestinationAnchor hideDestinationAnchor;



	#region accessors
	/// <summary>
	/// The setter only logs an error and discards the value; aiming is changed through Aim.
	/// </summary>
	public bool playerAiming
	{
		get
		{
			return characterMotor._wantsToZoom;
		}
		set
		{
			Debug.LogError("Not allowed set playeraiming", false);
		}
	}

	public bool amIHiding
	{
		get
		{
			return characterMotor.IsInCover;
		}
	}

	public virtual HidingPlaceType possibleHiding
	{
		get
		{
			return _possibleHiding;
		}
		set
		{
			_possibleHiding = value;
		}
	}

	/// <summary>
	/// Returns the main cover the motor currently tracks, or null when there is none.
	/// </summary>
	public GameObject hidingPlace
	{
		get
		{
			var cover = characterMotor.GetCoverState().Main;
			if (cover != null)
			{
				if (cover.gameObject != null)
				{
					return cover.gameObject;
				}
			}
			return null;
		}
	}


	/// <summary>
	/// Looked up on the transform root, not on this object, so the controller can sit below the
	/// motor in the hierarchy.
	/// </summary>
	public ThirdPersonCover.CharacterMotor characterMotor
	{
		get;
		protected set;
	}
	public CharacterMain characterMain { get; protected set; }
	#endregion


	public AnimationController GetAnimationController()
	{
		return animationController;
	}

	public CharacterStates GetCurrentCharacterState()
	{
		return characterState;
	}

	/// <summary>
	/// A target position with timing. StartMoving stamps the start time and raises needToMove; a
	/// zero duration argument keeps the previous duration, 0.5 s by default.
	/// </summary>
	public class DestinationAnchor
	{
		public bool needToMove;
		public Vector3 moveToAnchor;
		public float duration;
		public float StartTimer;

		public DestinationAnchor(Vector3 _newPosition, float _duration = .5f)
		{
			needToMove = false;
			duration = _duration;
			moveToAnchor = _newPosition;
		}
		public void StartMoving(float _duration = 0)
		{
			StartTimer = Time.time;
			if (_duration != 0)
			{
				duration = _duration;
			}
			needToMove = true;
		}
	}

	#region basehandlers

	public CharacterType cachedMyType
	{
		get; protected set;
	}
	#endregion

	#region basecontrollermethods
	public Vector3 GetCalulatedVelocity()
	{
		return lastCalcVelocity;
	}
	/// <summary>
	/// Subclasses call this before their own logic, because the motor and character type cached
	/// here are used throughout.
	/// </summary>
	protected virtual void Awake()
	{
		characterMain = gameObject.GetComponent<CharacterMain>();
		cachedMyType = characterMain.myType;

		characterMotor = transform.root.GetComponent<ThirdPersonCover.CharacterMotor>();
	}
	protected virtual void Start()
	{
		GetCachedComponents();
	}


	// Update is called once per frame
	protected virtual void Update()
	{
	}


	void FixedUpdate()
	{
		
	}

	protected void SharedFixedUpdateLogic()
	{
		// Velocity from the position change over one physics step. For example, 0.1 units in a
		// 0.02 s step gives 5 units/s. This holds only if it runs once per fixed step, so
		// lastPosition is exactly one step old.
		lastCalcVelocity = (transform.position - lastPosition) / Time.fixedDeltaTime;
		lastPosition = transform.position;
	}

    /// <summary>
    /// Caps each body at 5 units/s linear and 10 rad/s angular, logging each body it caps.
    /// </summary>
    void CheckVelocity()
    {
        foreach (var rb in cachedRbsComponets)
        {
            if (rb.velocity.magnitude>5f)
            {
                UnityEngine.Debug.Log("velocity : " + rb.name + " with "+rb.velocity.magnitude);
                rb.velocity = rb.velocity.normalized * 5f;
            }
            if (rb.angularVelocity.magnitude > 10f)
            {
                UnityEngine.Debug.Log("Angvelocity : " + rb.name + " with " + rb.angularVelocity.magnitude);
                rb.angularVelocity = rb.angularVelocity.normalized * 10f;
            }
        }
    }




    public virtual void SetMoveVector(Vector2 direction)
	{
		characterMotor.RelativeMovementDirection(direction);
	}
	/// <summary>
	/// Requires a RagDollPhysX on the same object.
	/// </summary>
	protected void TurnRegDoll(bool _state)
	{
		RagDollPhysX ragDoll = GetComponent<RagDollPhysX>();
		ragDoll.TurnRegDoll(_state);
	}
	protected virtual void TurnInGamePhysic(bool _state)
	{
		if (_state)
		{
			// When enabling, the center of mass is placed 20 units below the body, which keeps the
			// capsule upright.
			myCachedRb.centerOfMass = Vector3.down * 20;
		}
		CapsuleCollider bodyCollider = GetComponent<CapsuleCollider>();
		if (bodyCollider != null)
		{
			bodyCollider.enabled = _state;
		}

		Rigidbody rb = GetComponent<Rigidbody>();
		if (rb != null)
		{
			rb.detectCollisions = _state;
			rb.isKinematic = !_state;
			rb.useGravity = _state;
		}

		BroadcastMessage("TurnCollider", _state);
	}

	/// <summary>
	/// Each call instantiates another footstep child; Start calls it once.
	/// </summary>
	protected void GetCachedComponents()
	{
		audioSource = GetComponent<AudioSource>();

		var go = ResourceManager.instance.GetResourceItemAsObject("Prefabs/misc/footstepcharacterobject") as GameObject;
		var fs = GameObject.Instantiate(go, transform);
		footStep = fs.GetComponent<FootStep>();
	}




	/// <summary>
	/// Logs each body's maximum depenetration velocity before and after lowering it to 0.1, and
	/// sets its maximum angular velocity to 50.
	/// </summary>
	void ShowMaxDepenetrationVelocity()
	{
		foreach (var rb in cachedRbsComponets)
		{
			Debug.Log(rb.name+". Max: "+ rb.maxDepenetrationVelocity, false, null);

			rb.maxDepenetrationVelocity = 0.1f;


			Debug.Log(rb.name+". Max: "+ rb.maxDepenetrationVelocity, false, null);
			rb.maxAngularVelocity = 50;
		}
	}


	protected void AnimatePositionChange(Vector3 _moveDirection)
	{
		animationController.MoveAnimation(_moveDirection);
	}


	#endregion

	#region Shooting
	public virtual void ShootPressed()
	{
		characterMotor.InputFire();
	}
	public void BeginThrowGrenade()
	{
		characterMotor.InputThrow();
	}

	/// <summary>
	/// Runs the action once the current frame has finished rendering.
	/// </summary>
	IEnumerator WaitOneFrame(Action _method)
	{
		yield return new WaitForEndOfFrame();
		_method();
	}

	protected virtual bool CanToShoot()
	{
		return true;
	}
	#endregion



	#region ondmg



	/// <summary>
	/// The Dead check makes a second call do nothing. The order is: ragdoll, state, motor flag,
	/// camera field-of-view removal, the NPC_Death event, OnDie subscribers, then loot for
	/// non-police characters; PlaceLoot itself drops only for Foe.
	/// </summary>
	public virtual void Die()
	{
		if (characterState == CharacterStates.Dead)
		{
			return;
		}
		TurnRegDoll(true);

		SetPlayerState(CharacterStates.Dead);

		characterMotor.IsAlive = false;

		CameraFoVService.AddTransformToRemove(transform);

		EventManager.Invoke(new EventManager.SimpleEvent(
			EventManager.SimpleEvent.EventType.NPC_Death,
			gameObject,string.Empty));
		OnDie();
		if (GetComponent<CharacterMain>().myFraction != Fraction.Police)
		{
			PlaceLoot();
		}
	}

	protected virtual bool NeedToUpdateThisObject()
	{
		if (characterState == CharacterStates.Active)
		{
			return true;
		}

		return false;
	}

	protected virtual void SetPlayerState(CharacterStates _state)
	{
		characterState = _state;
	}
	#endregion



	#region weapon
	public virtual Ray GetFireRay()
	{
		return calculatedFireRay;
	}

	public void SetFireRay(Ray _ray)
	{
		calculatedFireRay = _ray;
	}

	/// <summary>
	/// Zeroes any spin on the root body.
	/// </summary>
	protected void ServePhysx()
	{
		if (myCachedRb.angularVelocity.magnitude > 0f)
		{
			myCachedRb.angularVelocity = Vector3.zero;
		}
	}

	/// <summary>
	/// The base factor is always 1; PlayerCharacterController scales it with swipe speed.
	/// </summary>
	protected virtual float GetRotateSpeedKFromSwipeSpeed(Vector3 _rotVector, float deltaTime)
	{
		return 1f;
	}

	#endregion

	/// <summary>
	/// Copies from _in to _out: only move speed and rotate speed.
	/// </summary>
	protected void CopyControllerProperties(RootCharacterController _out, RootCharacterController _in)
	{
		_out.moveSpeed = _in.moveSpeed;
		_out.rotateSpeed = _in.rotateSpeed;
	}


	protected virtual void CharacterInitializaion()
	{
	}



	public virtual void TakeWeapon(GameObject _weaponPrefab, Action<int, int> _method = null)
	{

	}




	/// <summary>
	/// Aiming is cancelled first. Names compare case-insensitively, and a match selects motor slot
	/// i + 1. Slot 0 is what the literal "none" selects when nothing matched. Any other unknown
	/// name leaves the weapon unchanged.
	/// </summary>
	public virtual void TakeWeapon(string _weaponName, Action<int, int> _method = null)
	{
		Aim(false);
		for (int i = 0; i < characterMotor.Weapons.Length; i++)
		{
			if (_weaponName.ToLower() == characterMotor.Weapons[i].inGameWeaponName.ToLower())
			{
				characterMotor.InputWeapon(i + 1, true);
                return;
			}
		}
        if (_weaponName == "none")
        {
            characterMotor.InputWeapon(0,true);
        }
    }

	public virtual void TakeWeapon(int index, Action<int, int> _method = null)
	{
		Aim(false);
		characterMotor.InputWeapon(index, true);
	}
	#region sound

	/// <summary>
	/// Logs the resource error if the lookup is not Ok, then plays the clip from position pos on
	/// the cached audio source.
	/// </summary>
	public void PlaySound(string resName, float pos = 0)
	{

		var res = ResourceManager.instance.GetResource(resName);
		if (res.responseType != ResourceManager.ResponseType.Ok)
		{
			Debug.LogError(res.errMsg, true);
		}
		Extensions.PlaySound(audioSource, res.data.GetObject() as AudioClip, pos);
	}
	#endregion


	#region Weapons


	/// <summary>
	/// Returns _weaponName if it equals a usable weapon name in lowercase; otherwise it returns the
	/// first usable name, lowercased. _weaponName itself is not lowercased. For example, with
	/// usable ["Pistol", "Rifle"], "rifle" returns "rifle", while "Rifle" or "bazooka" returns
	/// "pistol". The NPC and empty-list checks only log; an empty list then fails when indexing
	/// element 0.
	/// </summary>
	public string GetAvailableWeapon(string _weaponName)
	{
		if (cachedMyType != CharacterType.PlayerCharacter)
		{
			Debug.LogError("Weapon availability is not allowed for NPC", true);
		}
		string nextWeapon;

		var mainCharacterWeaponsResources = MainController.instance.GetPlayer().GetComponent<CharacterMain>().characterWeaponsSet.weaponResources;

		string[] weaponsNames = mainCharacterWeaponsResources.Where(wp => wp.IsWeaponCanBeUsed())
															.Select(wp => wp.inGameWeaponName).ToArray();
		if (weaponsNames.Length < 1)
		{
			Debug.LogError("CycleChangeWeapon no available wps", true);
		}
		nextWeapon = weaponsNames[0].ToLower();

		for(int i=0; i < weaponsNames.Length; i++)
		{
			if (_weaponName == weaponsNames[i].ToLower())
			{
				nextWeapon = _weaponName;
			}
		}
		return nextWeapon;
	}



	/// <summary>
	/// Picks the usable weapon after the current one, skipping "throwweapon" by jumping two places.
	/// If there is nothing after it, the first usable weapon is used. For example, with ["Pistol",
	/// "ThrowWeapon", "Rifle"], pistol goes to rifle and rifle wraps to "Pistol". With ["Pistol",
	/// "Rifle", "ThrowWeapon"], rifle hits throwweapon, index i + 2 is out of range, so it becomes
	/// null and wraps to "Pistol".
	/// </summary>
	public virtual void CycleChangeWeapon(Action<int, int> _method = null)
	{
		if (cachedMyType != CharacterType.PlayerCharacter)
		{
			Debug.LogError("Weapon availability is not allowed for NPC", true);
		}
		var cm = gameObject.GetComponent<CharacterMain>();
		string curName = cm.currentWeapon.weaponName.ToLower();

		var mainCharacterWeaponsResources = MainController.instance.GetPlayer().GetComponent<CharacterMain>().characterWeaponsSet.weaponResources;



		string[] weaponsNames = mainCharacterWeaponsResources.Where(wp=>wp.IsWeaponCanBeUsed())
															.Select(wp=>wp.inGameWeaponName).ToArray();

		string nextWeapon = null;
		if (weaponsNames.Length < 1)
		{
			Debug.LogError("CycleChangeWeapon no available wps", true);
		}

		for (int i = 0; i < weaponsNames.Length - 1; i++)
		{
			if (curName == weaponsNames[i].ToLower())
			{
				nextWeapon = weaponsNames[i + 1].ToLower();
			}
			if (nextWeapon == "throwweapon")
			{
				try
				{
					nextWeapon = weaponsNames[i + 2].ToLower();
				}
				catch (Exception)
				{
					nextWeapon = null;
				}
			}
		}
		if (nextWeapon == null)
		{
			nextWeapon = weaponsNames[0];
		}
		TakeWeapon(nextWeapon, _method);
	}
	public virtual void Reload()
	{
		WeaponBase wp = characterMotor.Gun.GetComponent<WeaponBase>();
		characterMotor.InputReload();
	}
	#endregion
	

	#region Hide

	public void Hide()
	{
        characterMotor.EnterCover();
    }


	/// <summary>
	/// Capsule center height and height saved while crouched behind horizontal cover.
	/// </summary>
	private class SavedCapsuleColliderParams
	{
		public float yOffset;
		public float height;
	}

	SavedCapsuleColliderParams savedCapsuleColliderParams;
	/// <summary>
	/// Acts only for horizontal hiding places. Entering shrinks the capsule to height 1, centered
	/// at y 0.5, after saving the old values; leaving restores them, which relies on an earlier
	/// entry having saved them.
	/// </summary>
	private void ChangeCollider(bool _hiding, HidingPlaceType _hidingPlaceType)
	{
		if (_hidingPlaceType != HidingPlaceType.Horizontal)
		{
			return;
		}

		CapsuleCollider myCollider = GetComponent<CapsuleCollider>();

		if (_hiding)
		{
			savedCapsuleColliderParams = new SavedCapsuleColliderParams
			{
				yOffset = myCollider.center.y,
				height = myCollider.height
			};
			myCollider.center = new Vector3(myCollider.center.x, 0.5f, myCollider.center.z);
			myCollider.height = 1f;
		}
		else
		{
			myCollider.center = new Vector3(myCollider.center.x, savedCapsuleColliderParams.yOffset, myCollider.center.z);
			myCollider.height = savedCapsuleColliderParams.height;
			savedCapsuleColliderParams = null;
		}
	}
	#endregion

	/// <summary>
	/// Pitch of the eye direction in degrees: the angle between the direction and its horizontal
	/// projection, negative when looking up and positive when looking down. A zero direction gives
	/// 0. For example, a direction tilted 30 degrees upward returns -30. A 30-unit debug ray is
	/// also drawn.
	/// </summary>
	public virtual float GetHorizontAimAngle()
	{
		if (eyeLookDirection.direction == Vector3.zero) return 0;
		UnityEngine.Debug.DrawRay(eyeLookDirection.origin, eyeLookDirection.direction * 30);

		var projection = Vector3.ProjectOnPlane(eyeLookDirection.direction, Vector3.up);
		var angle = Vector3.Angle(projection, eyeLookDirection.direction) * (eyeLookDirection.direction.y > projection.y ? -1 : 1);

		return angle;
	}


	#region loots
	/// <summary>
	/// Only Foe characters drop loot. Money drops with probability moneyDropRate. The held weapon
	/// drops with probability weaponDropRAte: it is destroyed and its loot prefab spawns 0.3 s
	/// later. A failure reading the current weapon counts as having no weapon.
	/// </summary>
	private void PlaceLoot()
	{
		var cm = GetComponent<CharacterMain>();
		if (cm.myFraction != Fraction.Foe)
		{
			return;
		}
		string weaponName;

		try
		{
			weaponName = cm.currentWeapon.weaponName;
		}
		catch
		{
			weaponName = null;
		}

		int moneyCount = GetLootMoneyCount(cm);

		if (UnityEngine.Random.Range(0f, 1f) < cm.moneyDropRate)
		{
			BornLoot("money").GetComponent<LootItem>().SetMoneyCount(moneyCount);
		}

		if (UnityEngine.Random.Range(0f, 1f) < cm.weaponDropRAte && weaponName != null)
		{
			Destroy(cm.currentWeapon.gameObject);

			StartCoroutine(this.WaitTime(0.3f, () => {
				BornLoot(weaponName);
			}));
		}
	}

	int GetLootMoneyCount(CharacterMain _characterMain)
	{
		// The integer overload of Random.Range excludes the upper bound, so this gives 50 to 199.
		return UnityEngine.Random.Range(50, 200); ;
	}

	GameObject BornLoot(string lootName)
	{
		// Loads prefabs/loot/<name>, spawns it 1.4 units above the character and registers it with
		// the loot manager. An empty name or a missing prefab returns null.
		if (string.IsNullOrEmpty(lootName))
			return null;

		string path = "prefabs/loot/" + lootName;

		GameObject loot = (ResourceManager.instance.GetResourceItemAsObject(path) as GameObject);
		if (loot == null)
			return null;

		var item = GameObject.Instantiate(loot, transform.position + Vector3.up*1.4f, Quaternion.identity);

		MainInGameLogic.GetInstance().lootManager.AddLootItem(item);
		return item;
	}

	#endregion




	#region waking up
	/// <summary>
	/// Waits persDeadDelay plus 0.1 s, asks the motor to get up and waits the duration it returns.
	/// It then leaves ragdoll, becomes Active, gets reviveHealth and a period of invulnerability.
	/// For example, a delay of 3 and a get-up of 1.5 restore control 4.6 s after the start.
	/// </summary>
	public virtual IEnumerator InactiveAction(float persDeadDelay, float reviveHealth)
	{
		yield return new WaitForSeconds(persDeadDelay+0.1f);
		float delay = WakeUp();
		yield return new WaitForSeconds(delay);
		TurnRegDoll(false);
		characterState = CharacterStates.Active;
		GetComponent<CharacterMain>().SetHealth(reviveHealth);
		characterMain.SetInvulnerabilityDelay();
	}
	protected float WakeUp()
	{
		return characterMotor.GetUp();
	}


	#endregion

	#region aiming
	/// <summary>
	/// Toggles zoom through the motor. For the player, the aim control is highlighted while zoomed
	/// and the joystick-position control is hidden.
	/// </summary>
	public void Aim()
	{
        characterMotor.InputZoom();
        if (cachedMyType == CharacterType.PlayerCharacter)
        {
            MainController.instance.GetControllerByType(MainController.ControllerType.Aim).SetHighLighted(characterMotor._wantsToZoom);
            MainController.instance.GetControllerByType(MainController.ControllerType.JoysticPosition).SetActive(!characterMotor._wantsToZoom);
        }
    }

	public void Aim(bool _state)
	{
		characterMotor.InputZoom(_state);
        if (cachedMyType == CharacterType.PlayerCharacter)
        {
            MainController.instance.GetControllerByType(MainController.ControllerType.Aim).SetHighLighted(_state);
            // The joystick control follows the motor's zoom flag after the call, not _state
            // itself.
            MainController.instance.GetControllerByType(MainController.ControllerType.JoysticPosition).SetActive(!characterMotor._wantsToZoom);
        }
    }
	#endregion


	#region animation events
	public virtual void OnFootStep()
	{
		Debug.Log("Onfoot animationEvent search and clear", true);
	}
    #endregion


    #region слот на будуюзее для предстоящей логики. пока не в ходу
    public virtual void CanToPaintGraffity(bool _state, GraffityObject _graffity)
	{
	}

	public virtual void BeginPaint()
	{

	}

    /// <summary>
    /// Empty default delegates let callers invoke these without null checks; Die invokes OnDie.
    /// </summary>
    public System.Action OnShoot = delegate
    {

    };

    public System.Action OnDie = delegate
    {

    };
    #endregion
}
