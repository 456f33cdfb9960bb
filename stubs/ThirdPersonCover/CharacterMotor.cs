// Stand-in for the Third Person Cover Shooter template's character motor: holds the weapons and
// switches them through the project's WeaponMotorBornDestroy, fires through WeaponBase, reloads from
// the reserve, throws the grenade, aims, finds and takes cover and moves the character relative to its view.
using System;
using UnityEngine;

namespace ThirdPersonCover
{
    public enum WeaponAnimationType
    {
        Pistol,
        Rifle,
        RLauncher,
        Shotgun,
        ThrowWeapon
    }

    [Serializable]
    public class WeaponDescription
    {
        public WeaponAnimationType AnimationType;
        public string inGameWeaponName;
        public GameObject Item;
    }

    public class CoverState
    {
        public Cover Main;
    }

    public class CharacterMotor : MonoBehaviour
    {
        public const float ReloadTime = 1f;
        public const float GetUpTime = 1.5f;

        public WeaponDescription[] Weapons = new WeaponDescription[0];
        public Gun _gun;
        public bool IsAlive = true;
        public bool _wantsToZoom;
        [NonSerialized] public ThirdPersonCamera view;

        int currentWeapon;
        float nextFireTime;
        Vector2 movement;
        CoverState coverState = new CoverState();
        WeaponMotorBornDestroy weaponMotor;
        CharacterMain characterMain;
        RootCharacterController controller;
        Transform hand;

        public Gun Gun { get { return _gun; } }
        public bool IsAiming { get { return _wantsToZoom; } }
        public bool IsInCover { get { return coverState.Main != null; } }

        void Awake()
        {
            characterMain = GetComponent<CharacterMain>();
            controller = GetComponent<RootCharacterController>();
            hand = Extensions.SearchHierarchyForChild(transform, "mixamorig:RightHand");
            weaponMotor = new WeaponMotorBornDestroy(hand);
        }

        /// <summary>
        /// Index 1..n takes Weapons[index - 1] in the hand; 0 puts the weapon away.
        /// </summary>
        public void InputWeapon(int _index, bool _immediately)
        {
            currentWeapon = _index;
            _gun = weaponMotor.SetActiveWeapon(Weapons, _index, characterMain);
        }

        public int GetCurentWeapon()
        {
            return currentWeapon;
        }

        /// <summary>
        /// The next weapon after the current one that can be used; grenades are thrown, not held.
        /// </summary>
        public void CycleChangeWeapon()
        {
            for (int i = 1; i <= Weapons.Length; i++)
            {
                int index = (currentWeapon - 1 + i + Weapons.Length) % Weapons.Length + 1;
                Weapon.WeaponResource resource = characterMain.characterWeaponsSet.GetWeaponResource(Weapons[index - 1].inGameWeaponName);
                if (Weapons[index - 1].AnimationType != WeaponAnimationType.ThrowWeapon && resource != null && resource.IsWeaponCanBeUsed())
                {
                    if (index != currentWeapon)
                        controller.TakeWeapon(index);
                    return;
                }
            }
        }

        WeaponBase CurrentWeapon()
        {
            return _gun == null ? null : _gun.GetComponent<WeaponBase>();
        }

        public bool CheckCanToFire()
        {
            WeaponBase weapon = CurrentWeapon();
            return IsAlive && enabled && weapon != null && Time.time >= nextFireTime && weapon.GetWeaponResource().rounds > 0;
        }

        /// <summary>
        /// One round of the clip at the weapon's fire rate; an emptied clip reloads.
        /// </summary>
        public void InputFire()
        {
            WeaponBase weapon = CurrentWeapon();
            if (!IsAlive || !enabled || weapon == null || Time.time < nextFireTime)
                return;
            Weapon.WeaponResource resource = weapon.GetWeaponResource();
            if (resource.rounds <= 0)
            {
                InputReload();
                return;
            }
            nextFireTime = Time.time + 1f / weapon.GetWeaponAbilities().shotSpeed;
            resource.rounds--;
            weapon.Shoot(controller);
            weapon.ShootRay(controller);
            weapon.AmmoShowCountRefresh();
            if (resource.rounds == 0)
                InputReload();
        }

        /// <summary>
        /// Fills the clip from the reserve (infinite ammo needs no reserve).
        /// </summary>
        public void InputReload()
        {
            WeaponBase weapon = CurrentWeapon();
            if (!IsAlive || weapon == null)
                return;
            Weapon.WeaponResource resource = weapon.GetWeaponResource();
            Weapon.Abilities abilities = weapon.GetWeaponAbilities();
            int take = Math.Max(0, abilities.clipVol - resource.rounds);
            if (!abilities.infiniteAmmo)
                take = Mathf.Min(take, resource.allHavingrounds);
            if (take <= 0)
                return;
            resource.rounds += take;
            if (!abilities.infiniteAmmo)
                resource.allHavingrounds -= take;
            nextFireTime = Time.time + ReloadTime;
            GetComponent<Animator>().Play("Reload");
            weapon.PlayReloadSound();
            weapon.AmmoShowCountRefresh();
        }

        public void InputThrow()
        {
            ThrowWeapon grenade = characterMain.throwWeapon;
            if (!IsAlive || grenade == null || !grenade.IsWeaponReadyToShot())
                return;
            Weapon.WeaponResource resource = grenade.GetWeaponResource();
            if (resource.rounds + resource.allHavingrounds > 0)
                grenade.Shoot(controller);
        }

        public void InputZoom()
        {
            InputZoom(!_wantsToZoom);
        }

        public void InputZoom(bool _state)
        {
            _wantsToZoom = _state;
        }

        /// <summary>
        /// Takes the nearest cover whose trigger the character stands in.
        /// </summary>
        public void EnterCover()
        {
            coverState.Main = NearestCover();
        }

        Cover NearestCover()
        {
            Cover nearest = null;
            foreach (Cover cover in FindObjectsOfType<Cover>())
                if (cover.Contains(transform.position) && (nearest == null || gameObject.Distance(cover.gameObject) < gameObject.Distance(nearest.gameObject)))
                    nearest = cover;
            return nearest;
        }

        public CoverState GetCoverState()
        {
            return coverState;
        }

        /// <summary>
        /// Ends the ragdoll pose; the returned time is how long getting up takes.
        /// </summary>
        public float GetUp()
        {
            IsAlive = true;
            return GetUpTime;
        }

        public void RelativeMovementDirection(Vector2 _direction)
        {
            movement = _direction;
        }

        void Update()
        {
            if (coverState.Main != null && !coverState.Main.Contains(transform.position))
                coverState.Main = null;
            // The controller learns whether a cover can be taken here (the player's shows Hide).
            HidingPlaceType hiding = NearestCover() != null ? HidingPlaceType.Horizontal : HidingPlaceType.None;
            if (controller != null && controller.possibleHiding != hiding)
                controller.possibleHiding = hiding;
            if (!IsAlive || movement == Vector2.zero)
                return;
            Vector2 speed = controller.moveSpeed;
            Quaternion yaw = Quaternion.Euler(0f, view != null ? view.Horizontal : transform.eulerAngles.y, 0f);
            transform.position += yaw * new Vector3(movement.x * speed.x, 0f, movement.y * speed.y) * Time.deltaTime;
            GetComponent<Animator>().SetFloat("MovementInput", movement.magnitude);
        }

        /// <summary>
        /// The body turns to the view, and the hand with the weapon points where the view looks.
        /// </summary>
        void LateUpdate()
        {
            if (!IsAlive || view == null)
                return;
            transform.rotation = Quaternion.Euler(0f, view.Horizontal, 0f);
            hand.rotation = view.transform.rotation;
        }
    }
}
