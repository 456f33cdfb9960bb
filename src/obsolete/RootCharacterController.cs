/*
 * Drives a Unity character through movement, turning, shooting requests, cover, weapon swaps,
 * death and revival. Input methods only store values or set request flags, and FixedUpdate
 * consumes them. FixedUpdate always samples velocity, and while the state is Active it also moves,
 * turns the body toward a detached direction anchor and services pending shot or throw requests.
 * Cover works as a toggle coroutine: trigger callbacks record a hiding place, and HideProcess
 * glides the body to anchors under it through DestinationAnchor, shrinking the capsule collider
 * for Horizontal places. Weapon changes and the cover toggle disable the player's UI controls
 * while they run, and death enables the ragdoll and may spawn loot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace obsolete
{

    /// <summary>
    /// The character must also carry a CharacterMain. Awake reads its type from it, and the death,
    /// loot, weapon and hiding code read its fraction, current weapon and weapon set.
    /// </summary>
    [RequireComponent(typeof(CharacterMain))]
    public class RootCharacterController : MonoBehaviour
    {
        /// <summary>
        /// Marked NonSerialized so it is not stored with the object. HideProcess,
        /// ChangeWeaponProcess and ChangePlayerAimingState read it to decide which controls and
        /// anchors apply.
        /// </summary>
        [NonSerialized]
        public bool amIaiming;
        /// <summary>
        /// Only HideProcess flips this flag. OnHideZoneExit and ForceUnhide check it to decide
        /// whether to run the leaving toggle.
        /// </summary>
        public bool amIHiding;
        public GameObject DebugAim;
        private AudioSource audioSource;

        /// <summary>
        /// Both delegates start as no-op lambdas, so they can be invoked without a null check
        /// unless someone assigns null. Die invokes OnDie.
        /// </summary>
        public System.Action OnShoot = () => { };
        public System.Action OnDie = () => { };
        /// <summary>
        /// Holds the cover type offered by the zone the character is in, and is None outside any
        /// allowed zone.
        /// </summary>
        public HidingPlaceType _possibleHiding;
        /// <summary>
        /// Saved when entering cover. ForceUnhide uses it to restore possibleHiding if exiting the
        /// zone has already reset it to None, because HideProcess does nothing while the value is
        /// None.
        /// </summary>
        private HidingPlaceType cachedPossibleHiding;
        /// <summary>
        /// Holds the zone object last entered. HideProcess looks for its "Anchor" and "ShootAnchor"
        /// children.
        /// </summary>
        private GameObject _hidingPlace;

        /// <summary>
        /// Rotate turns the body by this many degrees per second.
        /// </summary>
        public float rotateSpeed;

        /// <summary>
        /// Represents one full turn. It wraps yaw values above 180 into negative angles and scales
        /// rotation input into degrees.
        /// </summary>
        const float MAXDEGREES = 360;

        // CONTROLLS
        public Vector2 moveSpeed;
        /// <summary>
        /// Child named "DirectionAnchor", detached from the character in Start. Its forward is the
        /// facing that Rotate chases, and Update keeps it at a fixed offset from the body.
        /// </summary>
        protected Transform directionAnchor;
        /// <summary>
        /// Stick input, with x as strafe and y as forward. Move scales each axis by the matching
        /// moveSpeed component.
        /// </summary>
        protected Vector2 moveDirection;
        /// <summary>
        /// World-space offset from the body to the anchor, measured once before the anchor is
        /// unparented.
        /// </summary>
        protected Vector3 directionAnchorDeltaPosition;
        protected Collider[] cachedCollides;
        protected Rigidbody[] cachedRbsComponets;
        protected Rigidbody myCachedRb;
        protected CharacterJoint[] cachedJoints;
        protected bool INeedToRotate;
        /// <summary>
        /// Pending requests. Shoot and Throw clear them only once the body faces within 5 degrees
        /// of the anchor and CanToShoot allows it.
        /// </summary>
        protected bool INeedToShoot;
        protected bool INeedToThrow;
        protected AnimationController animationController;

        /// <summary>
        /// Only Active lets Update and FixedUpdate drive the character. Dead makes Die return
        /// early.
        /// </summary>
        public CharacterStates characterState;
        private Vector3 lastPosition;
        /// <summary>
        /// Velocity derived from transform displacement in each fixed step, so it also reflects
        /// kinematic moves and teleports.
        /// </summary>
        private Vector3 lastCalcVelocity;

        private Ray calculatedFireRay;
        public Ray eyeLookDirection;          // Use it for vertical angle calculator via all eyeLookDirection-direction-axis (not only it's X)

        /// <summary>
        /// The current timed glide target. While its needToMove flag is set, Move lerps toward it
        /// and overrides stick movement. Null means no glide.
        /// </summary>
        public DestinationAnchor destinationAnchor;
        /// <summary>
        /// HideProcess builds these. The normal anchor records where the character stood before
        /// entering cover, the fire anchor is where it aims from, and the hide anchor is where it
        /// crouches.
        /// </summary>
        protected DestinationAnchor normalPositionDestinationAnchor;
        protected DestinationAnchor fireDestinationAnchor;
        protected DestinationAnchor hideDestinationAnchor;

        /// <summary>
        /// Virtual so subclasses can intercept reads and writes of the cover state.
        /// </summary>
        public virtual HidingPlaceType possibleHiding { get => _possibleHiding; set => _possibleHiding = value; }
        public virtual GameObject hidingPlace { get => _hidingPlace; protected set => _hidingPlace = value; }

        /// <summary>
        /// Non-null only between shrinking the capsule for Horizontal cover and restoring it.
        /// </summary>
        private SavedCapsuleColliderParams savedCapsuleColliderParams;

        /// <summary>
        /// A timed move target. The constructor leaves it idle, and StartMoving stamps the start
        /// time and arms it for Move.
        /// </summary>
        public class DestinationAnchor
        {
            public bool needToMove;
            public Vector3 moveToAnchor;
            public float duration;
            public float StartTimer;

            public DestinationAnchor(Vector3 _newPosition, float _duration = 0.5f)
            {
                needToMove = false;
                duration = _duration;
                moveToAnchor = _newPosition;
            }
            /// <summary>
            /// A zero argument keeps the existing duration. For example, StartMoving(0) on an
            /// anchor built with 0.5 still glides over 0.5 s.
            /// </summary>
            public void StartMoving(float _duration = 0)
            {
                StartTimer = Time.time;
                if (_duration != 0) { duration = _duration; };
                needToMove = true;
            }
        }

        /// <summary>
        /// Stores the capsule's original center y and height so leaving Horizontal cover can put
        /// them back.
        /// </summary>
        private class SavedCapsuleColliderParams
        {
            public float yOffset;
            public float height;
        }
        public AnimationController GetAnimationController()
        {
            return animationController;
        }
        public CharacterStates GetCurrentCharacterState()
        {
            return characterState;
        }

        public CharacterType myType { get; protected set; }

        /// <summary>
        /// Returns the value computed in the last FixedUpdate, not a Rigidbody velocity.
        /// </summary>
        public Vector3 GetCalulatedVelocity()
        {
            return lastCalcVelocity;
        }

        /// <summary>
        /// Runs before any Start, so myType is already set when Start, SetupAnchors and the player
        /// checks read it.
        /// </summary>
        protected virtual void Awake()
        {
            myType = gameObject.GetComponent<CharacterMain>().myType;
        }

        /// <summary>
        /// Order matters here. SetupAnchors must find directionAnchor before its offset is measured
        /// and the anchor is unparented, otherwise those lines dereference null. The ragdoll starts
        /// switched off.
        /// </summary>
        protected virtual void Start()
        {
            possibleHiding = global::HidingPlaceType.None;
            SetupAnchors(amIaiming);
            GetCachedComponents();
            animationController = GetComponent<AnimationController>();
            TurnRegDoll(false);

            directionAnchorDeltaPosition = directionAnchor.position - transform.position;
            // After unparenting, the anchor no longer inherits the body's rotation, so the body
            // can turn toward it instead of turning with it. Update re-applies only its position.
            directionAnchor.SetParent(null);
        }

        protected virtual void Update()
        {
            // Characters that are not Active, such as dead ones, leave the anchor where it was.
            if (!NeedToUpdateThisObject()) { return; };

            directionAnchor.position = transform.position + directionAnchorDeltaPosition;
        }

        void FixedUpdate()
        {
            // Runs before the Active check so lastPosition stays current while inactive, and the
            // first Active step does not report the whole displacement since the last sample as
            // one step's velocity.
            SharedFixedUpdateLogic();

            if (!NeedToUpdateThisObject()) { return; };

            // Shoot runs last so its facing check sees this step's rotation.
            Move();
            Rotate();
            Shoot();
        }

        protected void SharedFixedUpdateLogic()
        {
            // For example, moving 0.1 units during a 0.02 s step gives 5 units/s.
            lastCalcVelocity = (transform.position - lastPosition) / Time.fixedDeltaTime;
            lastPosition = transform.position;
        }

        /// <summary>
        /// Clamps each cached body to 5 units/s of linear speed and 10 rad/s of angular speed while
        /// keeping direction, logging each clamp. A speed of 8, for example, is rescaled to 5.
        /// </summary>
        void CheckVelocity()
        {
            foreach (Rigidbody body in cachedRbsComponets)
            {
                if (body.velocity.magnitude > 5f)
                {
                    UnityEngine.Debug.Log("velocity : " + body.name + " with " + body.velocity.magnitude);
                    body.velocity = body.velocity.normalized * 5;
                }
                if (body.angularVelocity.magnitude > 10)
                {
                    UnityEngine.Debug.Log("Angvelocity : " + body.name + " with " + body.angularVelocity.magnitude);
                    body.angularVelocity = body.angularVelocity.normalized * 10;
                }
            }
        }

        protected virtual void Move()
        {
            // For example, with moveDirection (0,1), moveSpeed.y of 3 and a 0.02 s step, the body
            // moves 0.06 units along its forward axis.
            Vector3 forwardMove = transform.forward * moveDirection.y * moveSpeed.y * Time.fixedDeltaTime;
            Vector3 rightMove = transform.right * moveDirection.x * moveSpeed.x * Time.fixedDeltaTime;
            Vector3 _newPosition = transform.position + forwardMove + rightMove;
            if (destinationAnchor != null && destinationAnchor.needToMove)
            {
                // Progress is the fraction of the duration elapsed since StartMoving. For example,
                // 0.25 s into a 0.5 s glide gives 0.5. Because the lerp starts from the current
                // position each step, the glide eases out and reaches the target when progress
                // hits 1. Stick input is ignored while gliding.
                float moveProgress = (Time.time - destinationAnchor.StartTimer) / destinationAnchor.duration;

                if (moveProgress > 1)
                {
                    // The step in which progress passes 1 falls back to stick movement and disarms
                    // the anchor.
                    destinationAnchor.needToMove = false;
                }
                else
                {
                    _newPosition = Vector3.Lerp(transform.position, destinationAnchor.moveToAnchor, moveProgress);
                }                
            }

            MoveWithPhysic(_newPosition);

            // A 0.2 dead zone reduces each axis to -1, 0 or 1 for animation. For example, x = 0.5
            // becomes 1 and x = 0.1 becomes 0.
            var moveX = Mathf.Abs(moveDirection.x) > 0.2f ? Mathf.Sign(moveDirection.x) : 0;
            var moveZ = Mathf.Abs(moveDirection.y) > 0.2f ? Mathf.Sign(moveDirection.y) : 0;

            Vector2 posChangeVector = new Vector2(moveX, moveZ);
            AnimatePositionChange(posChangeVector);
        }

        protected virtual void Rotate()
        {
            float rotateEpsilon = rotateSpeed * Time.fixedDeltaTime;
            // eulerAngles.y lies in 0 to 360. The next line maps it to -180 to 180 so the sign
            // picks the shorter way round, for example 270 becomes -90, a left turn.
            var _rotateAngle = Quaternion.FromToRotation(transform.forward, directionAnchor.forward).eulerAngles.y;
            _rotateAngle = _rotateAngle > (180) ? _rotateAngle - MAXDEGREES : _rotateAngle;

            // With rotateSpeed 180 and a 0.02 s step, the epsilon is 3.6 degrees. Farther than
            // that, the body turns a fixed 3.6 degrees toward the anchor. Within it, the body
            // snaps by the remaining yaw.
            if (Vector3.Angle(directionAnchor.forward, transform.forward) > rotateEpsilon)
            {
                var _diffVector = Quaternion.Euler(new Vector3(0, (Mathf.Sign(_rotateAngle) * rotateSpeed * Time.fixedDeltaTime), 0));
                Quaternion _newRotation = transform.rotation * _diffVector;
                RotateWithPhysics(_newRotation);
            }
            else
            {
                var _diffVector = Quaternion.Euler(new Vector3(0, _rotateAngle, 0));
                Quaternion _newRotation = transform.rotation * _diffVector;
                RotateWithPhysics(_newRotation);
            }
        }

        void MoveWithPhysic(Vector3 _newPosition)
        {
            // With a Rigidbody, MovePosition moves through the physics engine. Without one, the
            // transform is set directly.
            if (myCachedRb != null)
            {
                myCachedRb.MovePosition(_newPosition);
            }
            else
            {
                transform.position = _newPosition;
            }
        }

        protected void RotateWithPhysics(Quaternion _newRotation)
        {
            if (myCachedRb != null)
            {
                // Clears any spin from collisions so it does not add to the rotation being set.
                myCachedRb.angularVelocity = Vector3.zero;
                myCachedRb.MoveRotation(_newRotation);
            }
            else
            {
                transform.rotation = _newRotation;
            }
        }

        public virtual void SetMoveVector(Vector2 direction)
        {
            moveDirection = direction;
        }

        public virtual void SetRotationValue(Vector2 _rotationVector)
        {
            // Input x is a fraction of a full turn, for example 0.05 gives 18 degrees. The turn is
            // added to the anchor's yaw cumulatively, and Rotate then brings the body round.
            var degreesToRotate = _rotationVector.x * MAXDEGREES;

            directionAnchor.Rotate(new Vector3(0, degreesToRotate, 0));
        }

        protected void TurnRegDoll(bool _state)
        {

            // Relies on a RagDollPhysX component on the same object.
            RagDollPhysX ragDoll = GetComponent<RagDollPhysX>();

            ragDoll.TurnRegDoll(_state);
        }

        public Rigidbody GetActualRigidBody()
        {
            // With in-game physics on, the main body is non-kinematic and is returned. Otherwise
            // the bone named "mixamorig:Hips" is looked up case-insensitively among the cached
            // bodies, and null is returned if it is absent. GetCachedComponents must already have
            // run.
            if (!myCachedRb.isKinematic) { return myCachedRb; };

            foreach (Rigidbody rb in cachedRbsComponets)
            {
                if (rb.gameObject.name.ToLower() == "mixamorig:Hips".ToLower()) { return rb; };
            }

            return null;
        }

        /// <summary>
        /// Passing true makes the main capsule and Rigidbody collide and fall under gravity.
        /// Passing false makes the body kinematic and collisionless so the ragdoll or an animation
        /// can drive it. The TurnCollider message goes to every component on this object and its
        /// children that defines it.
        /// </summary>
        protected virtual void TurnInGamePhysic(bool _state)
        {
            // Moves the center of mass 20 units below the body, which makes the body strongly
            // resist tipping over.
            if (_state) { myCachedRb.centerOfMass = Vector3.down * 20; }

            CapsuleCollider mainCollider = GetComponent<CapsuleCollider>();
            if (mainCollider != null) { mainCollider.enabled = _state; }

            var mainRb = GetComponent<Rigidbody>();
            if (mainRb != null)
            {
                mainRb.detectCollisions = _state;
                mainRb.isKinematic = !_state;
                mainRb.useGravity = _state;
            }

            BroadcastMessage("TurnCollider", _state);
        }

        protected void GetCachedComponents()
        {
            // GetComponentsInChildren includes this object itself, so these arrays also contain
            // the main collider and Rigidbody.
            cachedCollides = transform.GetComponentsInChildren<Collider>();
            cachedJoints = transform.GetComponentsInChildren<CharacterJoint>();
            cachedRbsComponets = transform.GetComponentsInChildren<Rigidbody>();
            myCachedRb = GetComponent<Rigidbody>();
            audioSource = GetComponent<AudioSource>();
        }

        /// <summary>
        /// Logs each body's depenetration limit before and after capping it at 0.1, and raises its
        /// angular velocity cap to 50.
        /// </summary>
        void ShowMaxDepenetrationVelocity()
        {
            foreach (Rigidbody rb in cachedRbsComponets)
            {
                Debug.Log(rb.name + ". Max: " + rb.maxDepenetrationVelocity);
                rb.maxDepenetrationVelocity = 0.1f;
                Debug.Log(rb.name + ". Max: " + rb.maxDepenetrationVelocity);
                rb.maxAngularVelocity = 50f;
            }
        }

        // АНИМАЦИИ
        protected void AnimatePositionChange(Vector3 _moveDirection)
        {
            // Move passes a Vector2, which converts implicitly with z set to 0, so x carries
            // strafe and y carries forward.
            animationController.MoveAnimation(_moveDirection);
        }

        public virtual void ShootPressed()
        {
            BeginShootActivity();
        }

        protected virtual void BeginShootActivity()
        {
            INeedToShoot = true;
            INeedToRotate = true;
        }

        /// <summary>
        /// Throw is serviced first each step. Either request stays pending and is retried every
        /// step until the body faces within 5 degrees of the anchor and CanToShoot returns true.
        /// </summary>
        protected void Shoot()
        {
            Throw();

            if (!INeedToShoot) { return; }

            var AngleForward = Vector3.Angle(transform.forward, directionAnchor.forward);

            if (AngleForward > 5f) { return; }

            if (!CanToShoot()) { return; };

            StartCoroutine(WaitOneFrame(() =>
            {
                // The callback runs at the end of the frame. Unity's overloaded null check catches
                // the case where the object was destroyed in between.
                if (this != null)
                {
                }
            }));

            INeedToShoot = false;
            INeedToRotate = false;
        }

        // GRANADE THROWING
        public void BeginThrowGrenade()
        {
            INeedToRotate = true;
            INeedToThrow = true;
        }

        protected void Throw()
        {
            // Uses the same facing and CanToShoot gates as Shoot, for the grenade request.
            if (!INeedToThrow) { return; }

            var AngleForward = Vector3.Angle(transform.forward, directionAnchor.forward);

            if (AngleForward > 5f) { return; }

            if (!CanToShoot()) { return; };

            StartCoroutine(WaitOneFrame(() =>
            {
            }));

            INeedToThrow = false;
            INeedToRotate = false;
        }

        /// <summary>
        /// Defers an action until the current frame has finished rendering.
        /// </summary>
        IEnumerator WaitOneFrame(Action _method)
        {
            yield return new WaitForEndOfFrame();

            _method();
        }

        /// <summary>
        /// The base class always allows firing, and subclasses can override this to gate it.
        /// </summary>
        protected virtual bool CanToShoot()
        {
            return true;
        }

        public virtual void Die()
        {
            // Returning when already Dead makes repeated calls harmless.
            if (characterState == CharacterStates.Dead) { return; };

            TurnRegDoll(true);
            SetPlayerState(CharacterStates.Dead);

            // The anchor was unparented in Start, so it would otherwise outlive the character.
            Destroy(directionAnchor.gameObject, 0.1f);
            CameraFoVService.AddTransformToRemove(transform);

            EventManager.Invoke(new EventManager.SimpleEvent(EventManager.SimpleEvent.EventType.NPC_Death, gameObject));

            OnDie();

            // Friendly characters drop nothing, and PlaceLoot narrows this further to Foe.
            if (gameObject.GetComponent<CharacterMain>().myFraction != Fraction.Friendly)
            {
                PlaceLoot();
            }
        }

        protected virtual bool NeedToUpdateThisObject()
        {
            if (characterState == CharacterStates.Active) { return true; };

            return false;
        }

        protected virtual void SetPlayerState(CharacterStates _state)
        {
            characterState = _state;
        }

        public virtual Ray GetFireRay()
        {
            return calculatedFireRay;
        }

        public void SetFireRay(Ray _ray)
        {
            calculatedFireRay = _ray;
        }

        /// <summary>
        /// Zeroes the main body's spin whenever it has any.
        /// </summary>
        protected void ServePhysx()
        {
            if (myCachedRb.angularVelocity.magnitude > 0f)
            {
                myCachedRb.angularVelocity = Vector3.zero;
            }
        }

        protected virtual float GetRotateSpeedKFromSwipeSpeed(Vector3 _rotVector, float deltaTime)
        {
            return 1f;
        }

        /// <summary>
        /// Copies only the two speed settings from _in onto _out.
        /// </summary>
        protected void CopyControllerProperties(RootCharacterController _out, RootCharacterController _in)
        {
            _out.moveSpeed = _in.moveSpeed;
            _out.rotateSpeed = _in.rotateSpeed;
        }

        protected virtual void CharacterInitializaion()
        {

        }

        protected virtual void SetupAnchors(bool _aimState)
        {
            // The base class ignores _aimState. Transform.Find searches only direct children, and
            // once Start has unparented the anchor, later calls such as the one in HideProcess
            // find it already set and do nothing.
            if (directionAnchor == null)
            {
                directionAnchor = transform.Find("DirectionAnchor");
            }
        }

        public Transform GetAnchor()
        {
            return directionAnchor;
        }

        public virtual void TakeWeapon(GameObject _weaponPrefab, Action<int, int> _method = null)
        {
            StartCoroutine(ChangeWeaponProcess(_weaponPrefab, _method));
        }

        public virtual void TakeWeapon(string _weaponName, Action<int, int> _method = null)
        {
            // The response type is not checked here before reading the loaded object.
            ResourceManager.ItemResponse ir = ResourceManager.instance.GetResource("weaponprefabs/" + _weaponName);
            GameObject _weaponPrefab = ir.data.GetObject() as GameObject;
            TakeWeapon(_weaponPrefab, _method);
        }

        public void PlaySound(string resName, float pos = 0)
        {
            ResourceManager.ItemResponse ir = ResourceManager.instance.GetResource(resName);
            // A non-Ok response is logged with the manager's message. The loaded object is then
            // passed as an AudioClip with the start position pos.
            if (ir.responseType != ResourceManager.ResponseType.Ok) { Debug.LogError(ir.errMsg); }

            audioSource.PlaySound(ir.data.GetObject() as AudioClip, pos);
        }

        /// <summary>
        /// Sequence: play a deploy sound, wait until the current weapon is idle, lock player
        /// controls, play the hide animation and destroy the old weapon after 1 s, spawn the new
        /// weapon under "weapon_end", initialize it, then play the show animation and unlock
        /// controls after another 1 s. A swap with an existing weapon therefore takes at least 2 s.
        /// </summary>
        IEnumerator ChangeWeaponProcess(GameObject _weaponPrefab, Action<int, int> _method = null)
        {
            PlaySound("audio/weapons/deploy2");

            WeaponBase curWeapon = GetComponent<CharacterMain>().currentWeapon;
            if (curWeapon != null)
            {
                // Polls every 0.1 s, so a swap waits out any weapon state other than Normal before
                // it starts.
                while (curWeapon.weaponState != Weapon.State.Normal)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }

            if (myType == CharacterType.PlayerCharacter)
            {
                MainController.instance.SetControlActive("Hide", false);
                MainController.instance.SetControlActive("Aim", false);
                MainController.instance.SetControlActive("Throw", false);
                MainController.instance.SetControlActive("FireControl", false);
                MainController.instance.SetControlActive("Reload", false);
                MainController.instance.SetControlActive("ChangeWeapon", false);
            }
            if (curWeapon != null)
            {
                curWeapon.weaponState = Weapon.State.Replacing;
                animationController.HideWeaponAnimation();
                yield return new WaitForSeconds(1.0f);

                // Re-checked because the old weapon may have been destroyed elsewhere during the 1
                // s wait.
                if (curWeapon != null && curWeapon.gameObject != null) { Destroy(curWeapon.gameObject); }
            }

            GameObject weaponAnchor = transform.SearchHierarchyForChild("weapon_end").gameObject;
            // Passing false keeps the prefab's local position and rotation relative to the bone.
            var weapon = Instantiate(_weaponPrefab, weaponAnchor.transform, false);

            GetComponent<CharacterMain>().currentWeapon = weapon.GetComponent<WeaponBase>();
            if (myType == CharacterType.PlayerCharacter)
            {
                string weaponName = GetComponent<CharacterMain>().currentWeapon.weaponName;
                MainController.instance.GetControllerByName("Reload").ChangeIconStyle(weaponName);
            }
            // Abilities are looked up by the prefab's weapon name, and the optional callback is
            // handed to the weapon.
            weapon.GetComponent<WeaponBase>().Initialize(gameObject, MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(_weaponPrefab.GetComponent<WeaponBase>().weaponName), _method);

            PlaySound("audio/weapons/deploy1");

            animationController.ShowWeaponAnimation();
            yield return new WaitForSeconds(1.0f);

            weapon.GetComponent<WeaponBase>().weaponState = Weapon.State.Normal;



            if (myType == CharacterType.PlayerCharacter)
            {
                MainController.instance.SetControlActive("Hide", true);
                MainController.instance.SetControlActive("Aim", true);
                // Re-enables controls in the same way HideProcess does. In cover, Throw stays off
                // and FireControl returns only while aiming.
                if (!amIHiding)
                {
                    MainController.instance.SetControlActive("Throw", true);
                    MainController.instance.SetControlActive("FireControl", true);
                }
                else
                {
                    if (amIaiming)
                    {
                        MainController.instance.SetControlActive("FireControl", true);
                    }
                }
                MainController.instance.SetControlActive("Reload", true);
                MainController.instance.SetControlActive("ChangeWeapon", true);
            }

            // A weapon that arrives with fewer than 1 round reloads immediately.
            if (GetComponent<CharacterMain>().characterWeaponsSet.GetWeaponResource(weapon.GetComponent<WeaponBase>().weaponName).rounds < 1)
            {

                Reload();
            }
        }

        /// <summary>
        /// Always reads the player's weapon set, and the NPC check only logs. Returns _weaponName
        /// when it equals an available name in lowercase, otherwise the first available name in
        /// lowercase. With available weapons "Pistol" and "Rifle", "rifle" returns "rifle" but
        /// "Rifle" returns "pistol". A caller must therefore pass lowercase names.
        /// </summary>
        public string GetAvailableWeapon(string _weaponName)
        {
            if (myType != CharacterType.PlayerCharacter) { Debug.LogError("Weapon availability is not allowed for NPC"); }

            List<Weapon.WeaponResource> weapons = MainController.instance.GetPlayer().GetComponent<CharacterMain>().characterWeaponsSet.weaponResources;
            string[] wps = weapons.Where(wp => wp.IsWeaponCanBeUsed()).Select(wp => wp.inGameWeaponName).ToArray();

            if (wps.Length < 1) { Debug.LogError("CycleChangeWeapon no available wps"); }

            var nextWeapon = wps[0].ToLower();

            for (int i = 0; i < wps.Length; i++)
            {
                if (_weaponName == wps[i].ToLower()) { nextWeapon = _weaponName; };
            }

            return nextWeapon;
        }

        /// <summary>
        /// Picks the usable weapon after the current one, skipping "throwweapon" and wrapping to
        /// the first entry. The loop stops before the last index, so a current weapon in last place
        /// never matches and falls through to wps[0]. For example, with pistol, throwweapon, rifle
        /// and current pistol, the result is rifle. With pistol, rifle, throwweapon and current
        /// rifle, the skip reads past the end, the catch sets null, and the result is pistol.
        /// </summary>
        public virtual void CycleChangeWeapon(Action<int, int> _method = null)
        {
            if (myType != CharacterType.PlayerCharacter) { Debug.LogError("Weapon availability is not allowed for NPC"); }

            CharacterMain characterMain = gameObject.GetComponent<CharacterMain>();
            string currentWeaponName = characterMain.currentWeapon.weaponName.ToLower();

            List<Weapon.WeaponResource> weapons = MainController.instance.GetPlayer().GetComponent<CharacterMain>().characterWeaponsSet.weaponResources;
            string[] wps = weapons.Where(wp => wp.IsWeaponCanBeUsed()).Select(wp => wp.inGameWeaponName).ToArray();

            string nextWeapon = null;

            if (wps.Length < 1) { Debug.LogError("CycleChangeWeapon no available wps"); }

            for (int i = 0; i < wps.Length - 1; i++)
            {
                if (currentWeaponName == wps[i].ToLower())
                {
                    nextWeapon = wps[i + 1].ToLower();
                }
                if (nextWeapon == "throwweapon")
                {
                    try
                    {
                        nextWeapon = wps[i + 2].ToLower();
                    }
                    catch (Exception)
                    {
                        nextWeapon = null;
                    }
                }
            }

            // The fallback name is used as stored, without lowercasing.
            if (nextWeapon == null) { nextWeapon = wps[0]; };

            TakeWeapon(nextWeapon, _method);
        }

        public virtual void Reload()
        {
            WeaponBase weapon = GetComponent<CharacterMain>().currentWeapon;
            // Delegates to the current weapon.
            weapon.Reload();
        }

        public void OnHideZoneEnter(Collider other)
        {
            HideZone _hideZone = other.GetComponent<HideZone>();

            if (_hideZone != null)
            {
                // Any HideZone is remembered as the place, but possibleHiding is only set when the
                // zone allows this fraction or All.
                hidingPlace = other.gameObject;
                if (GetComponent<CharacterMain>().myFraction == _hideZone.allowedFraction || _hideZone.allowedFraction == Fraction.All)
                {
                    possibleHiding = _hideZone.zoneIs;
                }
            }
        }

        public void OnHideZoneExit(Collider other)
        {
            // Any collider leaving while in cover triggers unhiding. HideProcess runs
            // synchronously up to its first yield, so the leaving toggle reads hidingPlace before
            // the lines below clear it.
            if (amIHiding)
            {
                ForceUnhide();
            }

            HideZone _hideZone = other.GetComponent<HideZone>();
            if (_hideZone != null)
            {
                hidingPlace = null;
                possibleHiding = HidingPlaceType.None;
            }
        }

        public void Hide()
        {

            // The same call enters or leaves cover, because HideProcess flips amIHiding.
            StartCoroutine(HideProcess());
        }

        public void ForceUnhide()
        {
            if (amIHiding)
            {
                // Restores the type saved on entry, because HideProcess exits immediately when the
                // value is None.
                if (possibleHiding == HidingPlaceType.None) { possibleHiding = cachedPossibleHiding; }
                if (myType == CharacterType.PlayerCharacter) { MainController.instance.GetControllerByName("hide").SetHighLighted(false); }
                Hide();
            }
        }

        /// <summary>
        /// Each run toggles cover. It locks player controls, flips amIHiding, shrinks the collider
        /// when entering, clears aiming, starts a 0.5 s glide, then after 1 s restores the collider
        /// when leaving and unlocks the controls suited to the new state. hidingPlace must be
        /// non-null when this runs.
        /// </summary>
        protected IEnumerator HideProcess()
        {
            if (possibleHiding == HidingPlaceType.None)
            {
                yield break;
            }
            HidingPlaceType hidingPlaceType = possibleHiding;

            bool controllerTurnOn = false;
            if (myType == CharacterType.PlayerCharacter)
            {
                MainController.instance.SetControlActive("FireControl", controllerTurnOn);
                MainController.instance.SetControlActive("Reload", controllerTurnOn);
                MainController.instance.SetControlActive("ChangeWeapon", controllerTurnOn);
                MainController.instance.SetControlActive("Aim", controllerTurnOn);
                MainController.instance.SetControlActive("Hide", controllerTurnOn);
                MainController.instance.SetControlActive("Throw", controllerTurnOn);
                MainController.instance.TurnJoystic(controllerTurnOn);
            }

            amIHiding = !amIHiding;
            if (amIHiding)
            {
                // Remembered so ForceUnhide can still leave after the zone's exit has reset
                // possibleHiding.
                cachedPossibleHiding = possibleHiding;
            }
            else
            {
                cachedPossibleHiding = HidingPlaceType.None;
            }

            if (amIHiding)
            {
                ChangeCollider(amIHiding, possibleHiding);
            }

            if (myType == CharacterType.PlayerCharacter)
            {
                SetupAnchors(false);
                MainController.instance.GetPlayerCameraObject().GetComponent<MainCameraLogic>().SetFovAngle(false);
            }

            if (!amIHiding && amIaiming)
            {
            }
            else
            {
                animationController.HideAnimation(possibleHiding, amIHiding);
            }

            // Aiming is always cleared by the toggle, and the player's aim button highlight is
            // cleared with it.
            amIaiming = false;
            if (myType == CharacterType.PlayerCharacter) { MainController.instance.GetControllerByName("aim").SetHighLighted(false); }

            if (amIHiding)
            {
                Transform newDestinationAnchor = hidingPlace.transform.Find("Anchor");
                Transform newShootAnchor = hidingPlace.transform.Find("ShootAnchor");

                if (newDestinationAnchor != null)
                {
                    if (newShootAnchor == null)
                    {
                        Debug.LogError("No shootAnchor in hiding place", false);
                    }
                    hideDestinationAnchor = new DestinationAnchor(newDestinationAnchor.transform.position, 0.5f);
                    fireDestinationAnchor = newShootAnchor != null ? new DestinationAnchor(newShootAnchor.transform.position, 0.5f) : null;

                    destinationAnchor = hideDestinationAnchor;
                    // Records the standing spot before gliding into cover, so leaving cover
                    // returns the character there.
                    normalPositionDestinationAnchor = new DestinationAnchor(transform.position, 0.5f);

                    destinationAnchor.StartMoving(0.5f);
                }
                else
                {
                    // Without an "Anchor" child there is no glide, and aiming in this cover moves
                    // nothing.
                    destinationAnchor = null;
                    hideDestinationAnchor = null;
                    fireDestinationAnchor = null;
                }
            }
            else
            {
                Transform newDestinationAnchor = hidingPlace.transform.Find("Anchor");
                Transform newShootAnchor = hidingPlace.transform.Find("ShootAnchor");

                if (newDestinationAnchor != null)
                {
                    if (newShootAnchor == null)
                    {
                        Debug.LogError("No shootAnchor in hiding place", false);
                    }

                    // Glides back to the position recorded on entry.
                    destinationAnchor = normalPositionDestinationAnchor;
                    destinationAnchor.StartMoving(0.5f);
                }
                else
                {
                    destinationAnchor = null;
                }
            }

            // Waits longer than the 0.5 s glide, so the collider and controls change only after
            // the move ends.
            yield return new WaitForSeconds(1.0f);



            // ChangeCollider only restores what it saved on entering cover. Both calls use the
            // place type the toggle started with, so only a Horizontal place shrinks and restores.
            if (!amIHiding) { ChangeCollider(amIHiding, hidingPlaceType); }

            controllerTurnOn = true;
            if (myType == CharacterType.PlayerCharacter)
            {
                // While in cover, FireControl, the joystick and Throw stay off. Aiming later turns
                // FireControl back on.
                if (!amIHiding) { MainController.instance.SetControlActive("FireControl", controllerTurnOn); }
                MainController.instance.SetControlActive("Reload", controllerTurnOn);
                MainController.instance.SetControlActive("ChangeWeapon", controllerTurnOn);
                MainController.instance.SetControlActive("Aim", controllerTurnOn);
                if (!amIHiding) { MainController.instance.TurnJoystic(controllerTurnOn); }
                if (!amIHiding)
                {
                    MainController.instance.SetControlActive("Throw", controllerTurnOn);
                }

                MainController.instance.SetControlActive("Hide", controllerTurnOn);
            }

            yield return null;
        }

        /// <summary>
        /// Only Horizontal places change the capsule. Entering saves the center y and height, then
        /// sets the center y to 0.5 and the height to 1, a capsule spanning 0 to 1 along its axis
        /// in local units. Leaving restores the saved values and clears them, so each leave needs a
        /// preceding enter.
        /// </summary>
        void ChangeCollider(bool _hiding, HidingPlaceType _hidingPlaceType)
        {
            if (_hidingPlaceType != HidingPlaceType.Horizontal) { return; }

            var _capsuleCollider = GetComponent<CapsuleCollider>();

            if (_hiding)
            {
                savedCapsuleColliderParams = new SavedCapsuleColliderParams{
                    yOffset = _capsuleCollider.center.y,
                    height = _capsuleCollider.height};
                _capsuleCollider.center = new Vector3(_capsuleCollider.center.x, 0.5f, _capsuleCollider.center.z);
                _capsuleCollider.height = 1;
            }
            else
            {
                _capsuleCollider.center = new Vector3(_capsuleCollider.center.x, savedCapsuleColliderParams.yOffset, _capsuleCollider.center.z);
                _capsuleCollider.height = savedCapsuleColliderParams.height;
                savedCapsuleColliderParams = null;
            }
        }

        /// <summary>
        /// Outside cover, this only stores the flag and updates the highlight. In cover, aiming
        /// glides to the fire anchor and stopping glides back to the hide anchor. The Aim control
        /// is disabled and re-enabled 0.5 s later, matching the glide duration kept by
        /// StartMoving(0).
        /// </summary>
        public virtual void ChangePlayerAimingState(bool _state)
        {
            amIaiming = _state;
            if (myType == CharacterType.PlayerCharacter) { MainController.instance.GetControllerByName("aim").SetHighLighted(_state); }

            if (amIHiding)
            {
                if (myType == CharacterType.PlayerCharacter) { MainController.instance.SetControlActive("Aim", false); }
                if (_state)
                {
                    if (fireDestinationAnchor != null)
                    {
                        destinationAnchor = fireDestinationAnchor;
                        destinationAnchor.StartMoving(0);
                    }

                    if (myType == CharacterType.PlayerCharacter)
                    {
                        StartCoroutine(this.WaitTime(0.5f, () =>
                        {
                            MainController.instance.SetControlActive("FireControl", true);
                            MainController.instance.SetControlActive("Aim", true);
                        }));
                    }

                    // Passes false (the negation of amIHiding) while still in cover, so the
                    // not-hiding variant of the animation plays while aiming from cover.
                    animationController.HideAnimation(possibleHiding, !amIHiding);
                }
                else
                {
                    if (hideDestinationAnchor != null)
                    {
                        destinationAnchor = hideDestinationAnchor;
                        destinationAnchor.StartMoving(0);
                    }

                    if (myType == CharacterType.PlayerCharacter)
                    {
                        StartCoroutine(this.WaitTime(0.5f, () => {
                            MainController.instance.SetControlActive("FireControl", false);
                            MainController.instance.SetControlActive("Aim", true);
                        }));
                    }
                    animationController.HideAnimation(possibleHiding, amIHiding);
                }
            }
        }

        public virtual float GetHorizontAimAngle()
        {
            // A zero direction returns 0 before any angle math. DrawRay shows the look ray 30
            // units long in the editor.
            if (eyeLookDirection.direction == Vector3.zero) { return 0; }
            UnityEngine.Debug.DrawRay(eyeLookDirection.origin, eyeLookDirection.direction * 30f);
            var proj = Vector3.ProjectOnPlane(eyeLookDirection.direction, Vector3.up);
            // Returns the pitch in degrees, negative when looking up. For example, direction
            // (0,1,1) projects to (0,0,1), the angle is 45, and y > 0 gives -45. Looking down
            // gives a positive value.
            float res = Vector3.Angle(proj, eyeLookDirection.direction) * (eyeLookDirection.direction.y > proj.y ? -1 : 1);
            return res;
        }

        private void PlaceLoot()
        {
            CharacterMain characterMain = GetComponent<CharacterMain>();
            // Only Foe characters drop loot.
            if (characterMain.myFraction != Fraction.Foe) { return; }
            // The weapon name is read before the delay, and the weapon drop spawns 0.3 s after the
            // money drop.
            string curWeapon = characterMain.currentWeapon.weaponName;
            int amount = GetLootMoneyCount(characterMain);
            BornLoot("money").GetComponent<LootItem>().SetMoneyCount(amount);
            StartCoroutine(this.WaitTime(0.3f, () => {
                BornLoot(curWeapon);
            }));
        }

        private int GetLootMoneyCount(CharacterMain _characterMain)
        {
            // The integer overload excludes the upper bound, giving 50 to 199.
            return UnityEngine.Random.Range(50, 200);
        }

        private GameObject BornLoot(string lootName)
        {
            // Loads the prefab at "prefabs/loot/<name>", spawns it 1.4 units above the character's
            // origin with no rotation, and registers it with the loot manager.
            string resName = "prefabs/loot/" + lootName;

            GameObject loot = ResourceManager.instance.GetResourceItemAsObject(resName) as GameObject;

            const float yInc = 1.4f;
            GameObject lootPlace = Instantiate(loot, transform.position + Vector3.up * yInc, Quaternion.identity);
            MainInGameLogic.GetInstance().lootManager.AddLootItem(lootPlace);
            return lootPlace;
        }

        /// <summary>
        /// Revives after the death delay plus 0.1 s. It waits out the get-up animation, turns
        /// physics back on, then marks the character Active and sets its health.
        /// </summary>
        public virtual IEnumerator InactiveAction (float persDeadDelay, float reviveHealth) {
            yield return new WaitForSeconds(persDeadDelay + 0.1f);

            float delay = WakeUp();
            yield return new WaitForSeconds(delay);

            TurnInGamePhysic(true);

            characterState = CharacterStates.Active;

            GetComponent<CharacterMain>().SetHealth(reviveHealth);
        }

        /// <summary>
        /// Turns the ragdoll off and keeps in-game physics off so the get-up animation drives the
        /// body. Returns the duration reported by the animation controller, which InactiveAction
        /// waits for.
        /// </summary>
        protected float WakeUp()
        {
            TurnRegDoll(false);

            TurnInGamePhysic(false);

            return animationController.GetUp();
        }
    }
}
