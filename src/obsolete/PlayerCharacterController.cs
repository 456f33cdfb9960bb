/*
 * Drives the locally controlled player character: it snaps joystick input into a move direction,
 * turns swipes into rotation of a detached direction anchor and a camera height, and builds fire
 * rays from the camera anchors. Awake registers the static instance, and Start looks up the anchor
 * transforms and frees the direction anchor from the body. Each Update handles debug keys and then
 * calls SetRotationValue with zero input. Each FixedUpdate moves, shoots, points the camera
 * position at the camera anchor and runs physics. Weapon changes pass the reload control's
 * DisplayRounds so ammo counts reach the UI.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace obsolete {
    public class PlayerCharacterController : RootCharacterController {
        /// <summary>
        /// Holds whichever player ran Awake last.
        /// </summary>
        protected static PlayerCharacterController instance = null;

        /// <summary>
        /// Joystick dead zones: x must exceed 0.4 and y must exceed 0.1 before they count.
        /// </summary>
        const float MOVEJOYSTICTHRESHOLDX = 0.4f;
        const float MOVEJOYSTICTHRESHOLDY = 0.1f;
        /// <summary>
        /// The setter goes through ChangePlayerAimingState, so the camera anchors are looked up
        /// again on every change.
        /// </summary>
        public bool playerAiming {
            get { return amIaiming; }
            set { ChangePlayerAimingState(value); }
        }
        
        /// <summary>
        /// Any value other than None enables the "hide" control, and None disables it.
        /// </summary>
        public override HidingPlaceType  possibleHiding {
            get { return _possibleHiding; }
            set {
                _possibleHiding = value;
                bool state = value == HidingPlaceType.None ? false : true;
                MainController.instance.SetControlActive("hide", state);
            }
        }

        /// <summary>
        /// Both presets have the same height band, but aiming halves the swipe sensitivity.
        /// </summary>
        [SerializeField]
        AnchorTransformProperties NormalAnchor = new AnchorTransformProperties {
            MinMaxAnchorHeight = new MinMax(1f, 2.6f),
            swipeSpeed = 1f
        };
        [SerializeField]
        AnchorTransformProperties AimedAnchor = new AnchorTransformProperties {
            MinMaxAnchorHeight = new MinMax(1f, 2.6f),
            swipeSpeed = 0.5f
        };
        
        protected Transform requestedCameraPosition;// объект, камера всегда будет позиционирована на нём
        protected Transform requestedCameraAnchor;// объект, куда игрок смотрит
        const float ROTATETHRESHOLD = 2f;

        [Serializable]
        class AnchorTransformProperties {
            [SerializeField]
            public MinMax MinMaxAnchorHeight;// пределы вращения камеры по высоте
            public float swipeSpeed;// множитель чувствительности от пальца "на игре"
        }

        /// <summary>
        /// SetOffset returns 1 when aiming turns on, -1 when it turns off, and 0 when the state
        /// repeats. For example, false then true gives 1, and a second true gives 0.
        /// </summary>
        class RequestedCameraPositionOffset {
            float deltaZ;
            bool lastAimingState = false;
            public RequestedCameraPositionOffset() {

            }
            public float SetOffset(bool _aimingState) {
                if (_aimingState == lastAimingState) {
                    return 0f;
                }
                lastAimingState = _aimingState;
                return lastAimingState ? 1f : -1f;
            }
        }

        private RequestedCameraPositionOffset zCameraOffset;
        protected override void Awake() {
            // A duplicate is logged but still replaces the instance, so the newest player wins.
            if (instance != null) { // чтобы не сбивали методы
                Debug.LogError("Another player found " + gameObject.name);

            }
            instance = this;
            base.Awake();
        }
        // Use this for initialization
        void Start() {
            // Going through the property also switches the hide control off at startup.
            possibleHiding = HidingPlaceType.None;
            SetupAnchors(amIaiming);
            GetCachedComponents();
            animationController = GetComponent<AnimationController>();

            TurnRegDoll(false);

            // The anchor's offset from the body is stored while it is still a child. It is then
            // unparented so body rotation no longer turns it.
            directionAnchorDeltaPosition = directionAnchor.position - transform.position;
            directionAnchor.SetParent(null);
        }
        protected override void Update() {
            base.Update();


            // Debug input only applies to objects this instance updates.
            if (!NeedToUpdateThisObject()) {
                return;
            }

            // полные дебильные клавиши для инструментировки
            if (Input.GetKey(KeyCode.Space)) {
                MainController.instance.ControllerValueChange(MainController.ControllerType.ShootWeapon, Vector2.zero);
            }
            if (Input.GetKeyDown(KeyCode.R)) {
                animationController.ReloadAnimation();
            }
            if (Input.GetKeyDown(KeyCode.T)) {
                animationController.HideWeaponAnimation();
            }
            if (Input.GetKeyDown(KeyCode.Y)) {
                animationController.ShowWeaponAnimation();
            }
            if (Input.GetKeyDown(KeyCode.H)) {
            // This writes the backing field, so unlike the property it leaves the hide control's
            // active state unchanged.
            _possibleHiding = GameObject.Find("HideZOneV").GetComponent<HideZone>().zoneIs;
                MainController.instance.ControllerValueChange(MainController.ControllerType.Hide, null);

            }
            if (Input.GetKeyDown(KeyCode.G)) {
                MainController.instance.ControllerValueChange(MainController.ControllerType.ThrowGrenade, null);
            }
            // Zero input adds no rotation but re-clamps the camera height to the band around the
            // character's current y. This keeps the camera in range as the body rises or falls.
            SetRotationValue(Vector2.zero);
        }
        void FixedUpdate() {
            SharedFixedUpdateLogic();

            // if we don't own this game object we don't need to do anything, simply return
            if (!NeedToUpdateThisObject()) {
                return;
            }

            Move();
            Shoot();
            // Runs after Move, so the camera faces the anchor from wherever it ends up this step.
            requestedCameraPosition.LookAt(requestedCameraAnchor);

            ServePhysx();
        }
        protected override void Move() {
            float anchorTorsoRotationAngle = Quaternion.FromToRotation(transform.forward, directionAnchor.forward).eulerAngles.y;
            anchorTorsoRotationAngle = Mathf.Abs(anchorTorsoRotationAngle > 180f ? (anchorTorsoRotationAngle - 360f) : anchorTorsoRotationAngle);

            // This velocity only decides whether to rotate. The actual movement happens in
            // base.Move.
            Vector3 velocity = (transform.forward * this.moveDirection.y * this.moveSpeed.y + transform.right * this.moveDirection.x * this.moveSpeed.x) * Time.fixedDeltaTime;

            // The body walks only when it faces within 30 degrees of the anchor, or when a
            // destination still needs reaching. Otherwise it turns first.
            if (anchorTorsoRotationAngle < 30f || (destinationAnchor != null && destinationAnchor.needToMove)) {
                base.Move();
            }


            if (velocity.magnitude > 0 || INeedToRotate || amIaiming || (destinationAnchor != null && destinationAnchor.needToMove)) {
                Rotate();
            }
        }
        public override void SetRotationValue(Vector2 _rotationVector) {
            float swipeSpeed = amIaiming ? AimedAnchor.swipeSpeed : NormalAnchor.swipeSpeed;
            float xControlSign = Settings.xControlInversion ? -1 : 1;
            // The vertical factor is scaled by the swipe-speed factor (1 to 3), while horizontal
            // rotation is not.
            float yControlSign = (Settings.yControlInversion ? -1 : 1) * GetRotateSpeedKFromSwipeSpeed(_rotationVector, Time.fixedDeltaTime);


                // Settings sensitivity is multiplied by the sensitivity level stored in game data.
                Vector2   rotationSensitivity = Settings.CameraRotateSensivity * MainProcessLogic.instance.postBox.gameData.getSensitivityLevel();
                float horizontalRotation = _rotationVector.x * rotationSensitivity.x * -1f * xControlSign * swipeSpeed;
                // The two negations cancel, so a positive x swipe turns the anchor by x *
                // sensitivity * sign * swipeSpeed degrees about Y.
                directionAnchor.Rotate(new Vector3(0, -horizontalRotation, 0));

                MinMax minMaxAnchorHeight = amIaiming ? AimedAnchor.MinMaxAnchorHeight : NormalAnchor.MinMaxAnchorHeight;

                float newCameraAnchorHeight = requestedCameraPosition.transform.position.y + _rotationVector.y * rotationSensitivity.y * -1f * yControlSign * swipeSpeed;
                // For example, with the character at y 0 and the band 1 to 2.6, a height of 2.5
                // plus 0.3 gives 2.8, which is clamped to 2.6.
                newCameraAnchorHeight = Mathf.Clamp(newCameraAnchorHeight, transform.position.y + minMaxAnchorHeight.min, transform.position.y + minMaxAnchorHeight.max);
                requestedCameraPosition.position = new Vector3(requestedCameraPosition.position.x, newCameraAnchorHeight, requestedCameraPosition.position.z);
            
        }
        protected override float GetRotateSpeedKFromSwipeSpeed(Vector3 _rotVector, float deltaTime) {
            // For example, a swipe of 0.02 over 0.02 s gives 2. Zero input is raised to the
            // minimum of 1.
            float kSwipe = _rotVector.magnitude / deltaTime * 2f;

            kSwipe = Mathf.Clamp(kSwipe, 1f, 3f);


            return kSwipe;
        }

        public override void SetMoveVector(Vector2 direction) {
            float conX = 0f, conY = 0f;

            // Each axis snaps to -1, 0 or 1, so (0.3, 0.5) becomes (0, 1).
            if (Mathf.Abs(direction.x) > MOVEJOYSTICTHRESHOLDX) {
                conX = Mathf.Sign(direction.x);
            }
            if (Mathf.Abs(direction.y) > MOVEJOYSTICTHRESHOLDY) {
                conY = Mathf.Sign(direction.y);
            }

            moveDirection = new Vector2(conX, conY);
        }
        
        public override void ShootPressed() {
            base.ShootPressed();
         }
        public override Ray GetFireRay() {
            // The ray points from the camera position through the anchor and starts 0.5 units
            // beyond the anchor.
            Ray r = new Ray(requestedCameraAnchor.position + (requestedCameraAnchor.position - requestedCameraPosition.position).normalized * 0.5f, (requestedCameraAnchor.position - requestedCameraPosition.position).normalized);
            return r;
        }
        protected override void SetupAnchors(bool _aimState) {
            // The direction anchor is found once and reused after it is detached from the body.
            if (directionAnchor == null) {
                directionAnchor = transform.Find("DirectionAnchor");
            }

            // Both camera transforms are found as named children of the direction anchor.
            requestedCameraAnchor = directionAnchor.Find("RequestedCameraAnchor");

            requestedCameraPosition = directionAnchor.Find("NormalCameraPosition");
        }
        public override void ChangePlayerAimingState(bool _state) {
            base.ChangePlayerAimingState(_state);

            SetupAnchors(_state);
        }

        /// <summary>
        /// Взять оружие
        /// </summary>
        public override void TakeWeapon(GameObject _weaponPrefab, Action<int, int> _method= null) {
            // The caller's callback is replaced with the reload control's DisplayRounds.
            ReloadController controller = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
            base.TakeWeapon(_weaponPrefab, controller.DisplayRounds);
        }
        public override void TakeWeapon(string _weaponName, Action<int, int> _method = null) {
            ReloadController controller = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
            base.TakeWeapon(_weaponName, controller.DisplayRounds);

        }
        /// <summary>
        /// This one also overrides the callback with DisplayRounds.
        /// </summary>
        public override void CycleChangeWeapon(Action<int, int> _method = null) {
            ReloadController controller = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
            _method = controller.DisplayRounds;
            base.CycleChangeWeapon(_method);
        }

        public override float GetHorizontAimAngle()
        {
            // The eye ray runs from the camera position toward the direction anchor.
            eyeLookDirection = new Ray( requestedCameraPosition.transform.position, directionAnchor.transform.position - requestedCameraPosition.transform.position);
            Debug.DrawRay(eyeLookDirection.origin, eyeLookDirection.direction * 30);

            // A pitch is reported only when the view is close to the body's forward-up plane.
            // Otherwise the result is 0.
            if (IsCameraLookingAlongPers(eyeLookDirection.direction)) {
                Vector3 projectionOfEyes = Vector3.ProjectOnPlane(eyeLookDirection.direction, Vector3.up);
                // Looking up gives a negative angle and looking down a positive one. For example,
                // a view 30 degrees below the horizon returns 30.
                float angle = Vector3.Angle(projectionOfEyes, eyeLookDirection.direction) * (eyeLookDirection.direction.y > projectionOfEyes.y ? -1 : 1);
                return angle;
            }
            return 0f;
            
            
        }

        private bool IsCameraLookingAlongPers(Vector3 _direction) {
            // This measures how far the eye ray leaves the plane whose normal is the body's right
            // axis. Under 20 degrees counts as looking along the character.
            Vector3 projectionOfEyesOnPlano = Vector3.ProjectOnPlane(eyeLookDirection.direction, transform.right);
            float angle = Vector3.Angle(projectionOfEyesOnPlano, eyeLookDirection.direction);
            if (angle < 20f) {
                return true;
            }

            return false;
        }
        public override void Die() {
            // Only an Active character can die, so repeated calls are ignored.
            if (characterState != CharacterStates.Active) {
                return;
            }
            SetPlayerState(CharacterStates.Inactive);
            TurnRegDoll(true);
            OnDie();
        }
    }
}
