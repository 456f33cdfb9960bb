/*
 * Drives a bot each frame from the mission at the front of an AIMissionManager queue. Update runs
 * the manager's per-frame step, then, while the character is Active, ShootLogic, MoveLogic and
 * RotateLogic in that order. Movement goes through a detached navigation anchor that chases an
 * invisible, detached move-target marker, and the bot steers toward currentDestinationPosition by
 * feeding a smoothed input vector to RootCharacterController. A nested VisibilityChecker casts a
 * jittered ray at the aim target and keeps a miss counter that decides both visibility and the
 * fire ray. Initialize must run before Update does anything, and DestroyAI removes the detached
 * helpers on death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;
using UnityEngine.AI;
using System;
using Service;

[RequireComponent(typeof(CharacterMain))]
[RequireComponent(typeof(RootCharacterController))]
public class MobAI : MonoBehaviour
{
	[Tooltip("displays current miss type for debug")]
    public AIMissionsType debugMissType;

	public Transform moveTarget { get; protected set; }
	/// <summary>
	/// The setter flattens the point to the bot's height at the moment of assignment, so
	/// MoveLogic's local-space distance ignores vertical offset.
	/// </summary>
	public Vector3 currentDestinationPosition {get { return _currentDestinationPosition;}  
		set { 
			_currentDestinationPosition = ToFlat(value);
		} 
	}

	//current Ai weapon aim distance
	public float aimDistance = 20f;
	// If the bot should move closer to the target, it will try to get within this distance of the target (you can increase this a bit if the bots have trouble getting to the target position due to obstructions)
	public float minDistanceTocloseMoveTarget = 1.0f;
	//maximum distance to fire
	public float FireDistance = 15f;
	//distance to close when we searching for shoot
	public float minDistanceToAchieveAimTarget = 4f;
	//max distance to sense the env [trying to hide, aim the target and so on]
	public float senseDistance = 1200f;
	//max distance to each hide place
	public float HidingPlacesRadius = 25f;
	//only that distance bot 100% irritated and wont be back to idle state
	public float AngryDistance = 25f;

	/// <summary>
	/// Used only as a stop radius: when the move target is globalDefendOrFollowTarget, the bot
	/// stops once it is closer than this.
	/// </summary>
	public float maxDistanceFromDefendTarget;

	public float minDistanceFromDefendTarget;
	//cached aim target
	public Transform aimTarget;
	//global defendOrFollow Target
	public Transform globalDefendOrFollowTarget;

	[SerializeField]
	public List<AIMissionManager.MissionsTypeWeight> missionsTypeWeight = new List<AIMissionManager.MissionsTypeWeight>();

	[Serializable]
	public class AIFireParam
	{
		[HideInInspector]
		public int currentBurstCount = 0;
		[HideInInspector]
		public int currentShotCount = 0;
		
		public int minRoundsToFire = 3;
		public int maxRoundsToFire = 5;

		[HideInInspector]
		public float delayBetweenShotsTimer = 2f;
		public float MinDelay = 1.5f;
		public float MaxDelay = 2.5f;
		float timer;
		/// <summary>
		/// Returns false during the pause after a burst. The delay is re-drawn on every call, so
		/// the pause ends at the first frame where elapsed time beats a fresh draw: never before
		/// 1.5 s, always after 2.6 s with the defaults. The burst length uses Unity's integer
		/// Random.Range, whose max is exclusive, so 3 and 5 give bursts of 3 or 4 shots.
		/// currentShotCount is raised by MobAI.OnShoot and reset here when a burst ends.
		/// </summary>
		public bool ShouldIShoot()
		{
			delayBetweenShotsTimer = UnityEngine.Random.Range(MinDelay, MaxDelay + MOVE_THRESHHOLD);
			// timer starts at 0, so the first burst is not delayed once the game has run past the
			// maximum delay.
			if (timer + delayBetweenShotsTimer > Time.time)
			{
				return false;
			} 
			
			MinMax count = GetShotCount();
			int maxCount = UnityEngine.Random.Range((int)count.min, (int)count.max);
			if (currentShotCount >= maxCount)
			{
				currentShotCount = 0;
				timer = Time.time;
				return false;
			} 
			
			return true;
		}

		MinMax GetShotCount()
		{
			MinMax minMax = new MinMax();
			minMax.min = minRoundsToFire;
			minMax.max = maxRoundsToFire;
			return minMax;
		}
	}

	[SerializeField]
	AIFireParam fireParams;

    private Transform cachedTarget;

    private Vector3 _currentDestinationPosition;
    RootCharacterController controller;
    
    Vector2 lerpedMoveControllerVector = Vector2.zero;
    const float MOVE_CURRENTDESTINATIONTHRESHHOLD = 0.6f;
    const float MOVE_THRESHHOLD = 0.1f;
    const float MIN_ANGLE_THRESHHOLD = 30f;
    const float MAX_NAV_ANCHOR_DISTANCE = 3;

	VisibilityChecker visibilityChecker;
	CharacterMain characterMain;
	public NavigationAgentScript navigationAnchor  {get; protected set;}
	AIMissionManager aiMissionManager;

    BotViewController _botVewController;

	/// <summary>
	/// Found lazily in the children and initialised once on first access; later accesses return the
	/// cached instance.
	/// </summary>
	BotViewController botViewController 
	{
		get
		{
			if (_botVewController == null)
			{
				_botVewController = GetComponentInChildren<BotViewController>();
				_botVewController.Init();
			}
		
			return _botVewController;
		}
	}

	/// <summary>
	/// Returns the front of the mission queue, or null when the queue is empty or the manager is
	/// not yet created, since any exception is swallowed.
	/// </summary>
	public AIMissionItem GetCurrentMission()
	{
		try
		{
			if (aiMissionManager.missions.Count > 0)
			{
				return aiMissionManager.missions[0];
			} 
			return null;
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// The child named "Cone" becomes the move-target marker. It is unparented so it stays where it
	/// is placed in the world, and its Renderer is removed so it is invisible.
	/// </summary>
	protected virtual void Start()
	{
		moveTarget = Extensions.SearchHierarchyForChild(transform, "Cone");
		moveTarget.SetParent(null);
		Destroy(moveTarget.GetComponent<Renderer>());
	}

	Transform cachedMoveTarget;
	const float persHeight = 1.8f;
    /// <summary>
    /// Re-chooses the mission every 0.5 to 0.8 seconds. Exceptions are swallowed so that one
    /// failure does not end the coroutine loop.
    /// </summary>
    IEnumerator Logic()
    {
        while (true)
        {
            float quant = UnityEngine.Random.Range(0.5f, 0.8f);
			try
			{
				aiMissionManager.ChooseMission();
			}
			catch
			{
			}
            yield return new WaitForSeconds(quant);
        }
    }

	/// <summary>
	/// ThrowRay runs before every other check, so visibility keeps updating even on frames where
	/// firing is refused. A shot is requested only if the motor can fire, the front mission is
	/// TargetShoot or MoveToTarget, the target is within FireDistance, the target is visible, the
	/// burst timing allows it, and the gun points within 10 degrees of the visibility ray.
	/// </summary>
	void ShootLogic()
	{
		if (aimTarget == null) return;

		visibilityChecker.ThrowRay(aimTarget);
		
		if (!(characterMain.cachedCharacterController.characterMotor.CheckCanToFire()))
		{
			return;
		}

		if (aiMissionManager.missions.Count < 1) return;
		if (aiMissionManager.missions[0].GetMissionType() != AIMissionsType.TargetShoot && 
		   aiMissionManager.missions[0].GetMissionType() != AIMissionsType.MoveToTarget) return;
		
		if ((aimTarget.position - transform.position).magnitude > FireDistance)
		{
			return;
		}
        
        if (!VisibilityTargetCheck())
        {
			return;
        }

		if (!fireParams.ShouldIShoot())
		{
			return;
		}
		if (Vector3.Angle(visibilityChecker.visibilityRay.direction, characterMain.cachedCharacterController.characterMotor.Gun.Direction) < 10)
		{
			controller.ShootPressed();
		}
	}

	void SetupAimTarget()
	{
        visibilityChecker.SetupChecker(transform, aimTarget, FireDistance);
    }

	/// <summary>
	/// With no aim target this reports true. When visible, it also hands the last successful ray to
	/// the controller as the fire ray.
	/// </summary>
	public bool VisibilityTargetCheck()
	{
		if (aimTarget == null) return true;
		bool isInVisibility = visibilityChecker.IsInVisibility();
        if (isInVisibility)
        {
            controller.SetFireRay(visibilityChecker.visibilityRay);
        }
        return isInVisibility;
	}

	void SetupVisualization()
	{
	}

	/// <summary>
	/// Returns until Initialize has set controller. The mission manager's per-frame step and the
	/// debug mission type run even when the character is not Active; shooting, moving and rotating
	/// do not.
	/// </summary>
	void Update()
	{	
        if (controller == null)
        {
            return;
        }

		if (aiMissionManager.missions.Count > 0)
		{
			debugMissType = aiMissionManager.missions[0].GetMissionType();
		}

		aiMissionManager.OneFrameOperation();
		
		if (controller.GetCurrentCharacterState() != CharacterStates.Active)
        {
            return;
        }
        ShootLogic();

		MoveLogic();
		RotateLogic();
	}

	/// <summary>
	/// Copies the target's current position into the marker instead of following the transform, so
	/// the marker does not move with it later. The transform is still kept in cachedMoveTarget for
	/// the defend/follow distance check.
	/// </summary>
	public void SetNewTarget(Transform _newTarget, float minDistance = -1f)
	{	
		moveTarget.position = _newTarget.position;
		navigationAnchor.SetNewTarget(moveTarget, minDistance);
		cachedMoveTarget = _newTarget;
	}

	/// <summary>
	/// Clearing cachedMoveTarget means a plain position is never treated as the global
	/// defend/follow target. Errors, such as a destroyed marker, are only logged.
	/// </summary>
	public void SetNewMoveTargetPosition(Vector3 _position, float minDistance = -1f)
	{
		try
		{
			moveTarget.position = _position;
			navigationAnchor.SetNewTarget(moveTarget, minDistance);
			cachedMoveTarget = null;
		}
		catch
		{
			Debug.Log("Transform destroyed");
		}
	}

	/// <summary>
	/// The rules are applied in order, and each later rule can only cancel movement. Movement is
	/// wanted only for MoveToTarget, KillTarget or Wait. It stops within
	/// minDistanceToAchieveAimTarget of a visible aim target, or within 4 units of one that is not
	/// visible. It stops near the global defend target, and within 0.6 units of the destination.
	/// </summary>
	void MoveLogic()
	{
		if (!navigationAnchor.IsThisTarget(moveTarget))
		{
			navigationAnchor.SetNewTarget(moveTarget);	
		}

		if (moveTarget != null)
		{
			// Local space, so x is sideways and z is forward relative to the bot's body.
			Vector3 destinationDirection = transform.InverseTransformPoint(currentDestinationPosition);
			Vector2 targetMoveVector = Vector2.zero;
			bool shouldIMove = false;

			if (aiMissionManager.missions.Count > 0)
			{
				if (aiMissionManager.missions[0].GetMissionType() == AIMissionsType.MoveToTarget || 
					aiMissionManager.missions[0].GetMissionType() == AIMissionsType.KillTarget || 
					aiMissionManager.missions[0].GetMissionType() == AIMissionsType.Wait)
				{
					shouldIMove = true;
				}

				if (aiMissionManager.missions[0].GetMissionType() == AIMissionsType.Wait)
				{
					// Wait still counts as moving here, but the anchor is told to stop.
					navigationAnchor.stopFlag = true;
				}
				else
				{
					navigationAnchor.stopFlag = false;
				}

				if (aiMissionManager.missions[0].GetMissionType() == AIMissionsType.MoveToTarget || 
					aiMissionManager.missions[0].GetMissionType() == AIMissionsType.KillTarget)
				{
					navigationAnchor.OnMoveToTargetMissionUpdate();
				}
			}

			//Stop if aim target is so cloce or dont set new position
			bool amIVisible = visibilityChecker.IsInVisibility();
			if (amIVisible)
			{
				if (IsMeTooCloseAimTarget())
				{
					shouldIMove = false;
				}
			} 
			else
			{
				if (IsMeTooCloseAimTarget(4f))
				{
					shouldIMove = false;
				}
			} 

			//i cant ban strategy target, i should stop near current position
			if (IsMoveTargetIsGlobalDefendFollowTarget())
			{
				if (Extensions.Distance(gameObject, globalDefendOrFollowTarget.gameObject) < minDistanceFromDefendTarget)
				{
					shouldIMove = false;
				}
			}

			// if AI is close to currentDestinatonPosition, stop moving 
			if (destinationDirection.magnitude < MOVE_CURRENTDESTINATIONTHRESHHOLD)
			{
				shouldIMove = false;
			}

			if (shouldIMove)
			{
				// Forward-only mode walks straight ahead, and only while the view faces within 30
				// degrees of the destination; otherwise it stands and lets RotateLogic turn first.
				if (Dont_Strafe_Move_Forward_Only())
				{
					destinationDirection = new Vector3(currentDestinationPosition.x - transform.position.x, 0, currentDestinationPosition.z - transform.position.z);
					float angle = Vector3.Angle(botViewController.transform.forward, destinationDirection);
					if (Mathf.Abs(angle) < MIN_ANGLE_THRESHHOLD)
					{
						targetMoveVector = Vector2.up;
					}
					else
					{
						targetMoveVector = Vector2.zero;
					}
				}
				else
				{
					// Strafe mode: each axis becomes -1, 0 or 1 with a 0.1 dead zone. For example,
					// a local direction of (2, 0, -0.05) gives (1, 0), a pure sideways step.
					float xSign = 0f;
					float zSign = 0f;

					if (Mathf.Abs(destinationDirection.x) > MOVE_THRESHHOLD)
					{
						xSign = Mathf.Sign(destinationDirection.x);
					} 

					if (Mathf.Abs(destinationDirection.z) > MOVE_THRESHHOLD)
					{
						zSign = Mathf.Sign(destinationDirection.z);						
					} 
					targetMoveVector = new Vector2(xSign, zSign);
					
					// Re-expresses the input relative to where the view is facing rather than the
					// body.
					float angle = Quaternion.FromToRotation(botViewController.transform.forward, transform.forward).eulerAngles.y;
					targetMoveVector = Extensions.RotateByAngles(targetMoveVector, angle);
				}
			}else
			{
				targetMoveVector = Vector2.zero;
			}
			// Moves 10% of the way toward the wanted input each frame, so starting and stopping
			// ramp up. For example, going from zero to forward gives 0.1 after one frame, which is
			// sent to the controller as 0.15 after the 1.5 scale.
			lerpedMoveControllerVector = Vector2.Lerp(lerpedMoveControllerVector, targetMoveVector, MOVE_THRESHHOLD);
			controller.SetMoveVector(lerpedMoveControllerVector * 1.5f);
		}
	}

	bool IsMoveTargetIsGlobalDefendFollowTarget()
	{
		if (cachedMoveTarget == null)
		{
			return false;
		}
		if (globalDefendOrFollowTarget != null && cachedMoveTarget == globalDefendOrFollowTarget)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Turns the view only in the missions IsAICanToRotateInMission allows, or in Wait.
	/// Forward-only mode faces the destination, or the move target once within 0.6 units. Strafe
	/// mode faces the aim target at head height, or the move target. Wait always faces the move
	/// target. Afterwards a dead or unlisted aim target is cleared.
	/// </summary>
	void RotateLogic()
	{
		AIMissionsType mission = AIMissionsType.Idle;
		if (aiMissionManager.missions.Count > 0)
		{
			mission = aiMissionManager.missions[0].GetMissionType();
		}

		if (IsAICanToRotateInMission(mission) || mission == AIMissionsType.Wait )
		{
			var wantedRotation = Quaternion.identity;
			
			Vector3 viewPosition = botViewController.transform.position;
			
			Vector3 wantedPoint;
			if (Dont_Strafe_Move_Forward_Only())
			{
				wantedPoint = new Vector3(currentDestinationPosition.x - viewPosition.x, 0, currentDestinationPosition.z - viewPosition.z);
				if (wantedPoint.magnitude < MOVE_CURRENTDESTINATIONTHRESHHOLD)
				{
					wantedPoint = new Vector3(moveTarget.transform.position.x - viewPosition.x, 0, moveTarget.transform.position.z - viewPosition.z);
				}
			}
			else 
			{
				if (aimTarget == null)
				{
					wantedPoint = new Vector3(moveTarget.transform.position.x - viewPosition.x, 0, moveTarget.transform.position.z - viewPosition.z);
				}
				else
				{
					wantedPoint = aimTarget.transform.position + Vector3.up * persHeight - viewPosition;
				}
			}

			if (mission == AIMissionsType.Wait)
			{
				wantedPoint = new Vector3(moveTarget.transform.position.x - viewPosition.x, 0, moveTarget.transform.position.z - viewPosition.z);
			}
			
			// A zero vector is skipped because Quaternion.LookRotation cannot build a rotation
			// from it.
			if (wantedPoint != Vector3.zero)
			{
				wantedRotation =  Quaternion.LookRotation(wantedPoint);
                botViewController.SetBotViewDirection(wantedRotation.eulerAngles);
			}
		}
		SetEyeLookDirection();
		
		try
		{
			// If the aim target is missing from the destroyable-objects table, the lookup throws,
			// and the catch clears the aim target as well.
			if (aimTarget != null && MainInGameLogic.GetInstance().mainvariables.destroyableObjects[aimTarget.gameObject].GetCurrentCharacterState() == CharacterStates.Dead)
			{
				aimTarget = null;
			}
		}
		catch
		{
			aimTarget = null;
		}
	}

	bool IsAICanToRotateInMission(AIMissionsType _mission)
	{
        switch (_mission)
        {
            case AIMissionsType.SearchForHide:
            case AIMissionsType.MoveToTarget:
            case AIMissionsType.TargetShoot:
            case AIMissionsType.AimFromHide:
            case AIMissionsType.Idle:
				return true;
			default: return false;
        }
	}

	
	/// <summary>
	/// In forward-only mode the eye ray is zeroed. Otherwise it runs from 1 unit above the bot
	/// toward the aim target's mid-height (0.9), or straight ahead when there is no aim target.
	/// </summary>
	void SetEyeLookDirection()
	{
		if (Dont_Strafe_Move_Forward_Only())
        {
            characterMain.cachedCharacterController.eyeLookDirection = new Ray(Vector3.zero, Vector3.zero);
        }
        else 
        {
            Vector3 ray1point1 = transform.position + Vector3.up * 1f;
            Vector3 ray1point2 = ray1point1 + transform.forward;
            //aim to target
            if (aimTarget != null)
            {
                ray1point2 = aimTarget.transform.position + Vector3.up * persHeight / 2;
            }
            characterMain.cachedCharacterController.eyeLookDirection = new Ray(ray1point1, ray1point2 - ray1point1);
        }
	}
    /// <summary>
    /// Decides between walking and turning toward the destination, and strafing while facing the
    /// target. Strafing is chosen when in cover, or when an aim target is within aimDistance.
    /// Forward-only is chosen when there is no aim target or it is farther away.
    /// </summary>
    bool Dont_Strafe_Move_Forward_Only()
    {
		if (characterMain.cachedCharacterController.characterMotor.IsInCover)
        {
            return false;
        }
        if (aimTarget == null)
        {
            return true;
        }
        else if ((aimTarget.transform.position - transform.position).magnitude > aimDistance)
        {
            return true;
        }
        return false;
    }


	/// <summary>
	/// Wires the bot up: it caches components, uses the controller's moveSpeed.y as the walk speed,
	/// and configures the "NavigationAnchor" child before unparenting it so it moves on its own.
	/// The visibility checker is prepared for the current aim target with FireDistance as its
	/// range. OnShoot is subscribed so shots count toward the burst limit, and the mission manager
	/// is created last. DestroyAI is subscribed to the controller's death event.
	/// </summary>
	public void Initialize()	
    {
        controller = GetComponent<RootCharacterController>();
		characterMain = GetComponent<CharacterMain>();
		float walkSpeed = controller.moveSpeed.y;

		navigationAnchor = transform.Find("NavigationAnchor").GetComponent<NavigationAgentScript>();
		if (navigationAnchor == null)
		{
			Debug.LogError("No navigation anchor here");
		}
		
		navigationAnchor.settings = new NavigationAgentScript.NavAgentSettings(moveTarget, walkSpeed, this, MAX_NAV_ANCHOR_DISTANCE);
		
		navigationAnchor.transform.SetParent(null);

        visibilityChecker = new VisibilityChecker();
		SetupAimTarget();
        controller.OnShoot += OnShoot;

		aiMissionManager = new AIMissionManager(gameObject);
		controller.OnDie += DestroyAI;
	}


	/// <summary>
	/// Rebuilds the anchor settings with the current marker and walk speed, in the same way as
	/// Initialize.
	/// </summary>
	void ReInitMoveTarget()
	{
		float walkSpeed = controller.moveSpeed.y;
		navigationAnchor.settings = new NavigationAgentScript.NavAgentSettings(moveTarget, walkSpeed, this, MAX_NAV_ANCHOR_DISTANCE);
	}

	Vector3 GetDestination(Transform _target)
	{
		return ToFlat(_target.transform.position);
	}

	Vector3 ToFlat(Vector3 _in)
	{
		return new Vector3(_in.x, transform.position.y, _in.z);
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Raised through the controller's OnShoot event; AIFireParam.ShouldIShoot compares this count
	/// with the burst length.
	/// </summary>
	public void OnShoot()
	{
        fireParams.currentShotCount++;
	}

	public bool IsCloseToFire()
	{
		if (aimTarget == null)
		{
			return false;
		}
		
		if ((aimTarget.transform.position - transform.position).magnitude > FireDistance)
		{
			return false;
		}

		return true;
	}

	public bool DoICanToSeeTheTarget()
	{
		return VisibilityTargetCheck();
	}

	public bool IsMeTooCloseAimTarget()
	{
		return IsMeTooCloseAimTarget(minDistanceToAchieveAimTarget);
	}

	public bool IsMeTooCloseAimTarget(float _distance)
	{
		if (aimTarget == null)
		{
			return false;
		}

		return Extensions.Distance(transform.gameObject, aimTarget.gameObject) < _distance;
	}

	/// <summary>
	/// Uses navmesh path length when the path has a bend (more than two corners). Otherwise,
	/// including when no path is found, it uses the straight-line distance from the anchor. A
	/// two-corner path is a straight segment anyway.
	/// </summary>
	public float CalculateDistanceToObject(GameObject _go)
	{
		NavMeshPath targetPath = new NavMeshPath();
		navigationAnchor.CalculatePath(_go.transform.position, targetPath);	
		if (targetPath.corners.Length > 2)
		{
			return PathLength(targetPath);
		}
		else
		{
			return (navigationAnchor.transform.position - _go.transform.position).magnitude;
		}
	}

	/// <summary>
	/// Sums the straight segments between corners. For example, corners (0,0,0), (3,0,0) and
	/// (3,0,4) give 3 + 4 = 7.
	/// </summary>
	float PathLength(NavMeshPath _path)
	{
		if (_path.corners.Length < 2)
			return 0;

		Vector3 previousCorner = _path.corners[0];
		float lengthSoFar = 0.0F;
		for (int i = 1; i < _path.corners.Length; i++)
		{
			Vector3 currentCorner = _path.corners[i];
			lengthSoFar += Vector3.Distance(previousCorner, currentCorner);
			previousCorner = currentCorner;
		}
		return lengthSoFar;
	}

	/// <summary>
	/// The anchor and the marker were unparented, so they must be destroyed explicitly. Disabling
	/// the component stops Update from driving the dead bot.
	/// </summary>
	public void DestroyAI()
	{
        Destroy(navigationAnchor.gameObject);
        Destroy(botViewController.gameObject);
        Destroy(moveTarget.gameObject);
        enabled = false;
	}
    /// <summary>
    /// Visibility works by hysteresis on counter. A ray that first hits the target sets it to 0,
    /// and a ray that first hits anything else adds 1. The target counts as visible while the
    /// counter is below 10, so it stays visible through nine blocked rays in a row and is lost on
    /// the tenth. Rays that hit nothing leave it unchanged.
    /// </summary>
    class VisibilityChecker
    {
        RaycastHit[] hits = new RaycastHit[8];
        HitsSorter hitsorter = new HitsSorter();
        const int MAXCOUNTER = 10;
        int counter = MAXCOUNTER;
        float maxDistance;

        public Ray visibilityRay {get; private set;}
        Transform hunter;
        Transform target;

        public VisibilityChecker()
        {
           
        }
        public bool IsInVisibility()
        {
            if (counter >= MAXCOUNTER)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Resets to not visible until a ray actually reaches the target. The range is stored, but
        /// ThrowRay's raycast is not limited by it.
        /// </summary>
        public void SetupChecker(Transform _hunter, Transform _target, float _distance = 40f)
        {
            counter = MAXCOUNTER;
            hunter = _hunter;
            target = _target;
            maxDistance = _distance;
        }

        public void ThrowRay(Transform _target, GameObject RayCaster = null)
        {
            // Switching targets discards the old visibility state.
            if (_target != target)
            {
                target = _target;
                counter = MAXCOUNTER;
            }
            if (hunter == null || target == null) return;
            //set new ray value
            Vector3 hunterRaySurplus = Vector3.up * 1.7f / 2;
            //calculate to shoot target body or head
            Vector3 randomSurplus = new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(0f, MOVE_CURRENTDESTINATIONTHRESHHOLD), UnityEngine.Random.Range(-0.3f, 0.3f));
            // Aims 0.85 above the target plus random jitter of ±0.3 sideways and 0 to 0.6 upward,
            // so successive rays sample different parts of the body.
            Vector3 moveTo = (target.position + randomSurplus + hunterRaySurplus);
            
            //Get direction from target position to hunter direction
            Vector3 dist = moveTo - hunter.position - hunterRaySurplus * 1.7f;
            Ray ray;
            // The origin is about 1.445 above the hunter and pushed 0.14 along the ray.
            ray = new Ray(hunter.position + hunterRaySurplus * 1.7f + dist.normalized * 0.14f, dist);

            UnityEngine.Debug.DrawRay(hunter.position + hunterRaySurplus * 1.7f + dist.normalized * 0.14f, dist, Color.green);
            // At most 8 hits fit in the buffer. They are ordered by HitsSorter before the first
            // relevant hit is chosen.
            int hitsLen = Physics.RaycastNonAlloc(ray, hits);
            Array.Sort(hits, 0, hitsLen, hitsorter);
            for (int i = 0; i < hitsLen; i++)
            {
                // Hits on the hunter's own hierarchy are skipped. Only the first other hit decides
                // the result, and it must have the target as its root transform to count.
                if (hits[i].transform.root == hunter.root)
                {
                    continue;
                }

                if (hits[i].transform.root == target)
                {
                    counter = 0;
                    visibilityRay = ray;
                    break;
                }
                else
                {
                    counter++;
                    break;
                }
            }
        }
    }
}
