using UnityEngine;

/// <summary>
/// On the player: fires by itself while the aim is on a living enemy within the fire distance
/// (longer while aiming). Special weapons (launchers) are never fired by it.
/// </summary>
public class AutoFire : MonoBehaviour
{
    public float normalFireDistance = 15f;
    public float aimedFireDistance = 30f;

    Weapon.Abilities abilities;
    RootCharacterController controller;

    public void SetNewWeaponAbilities(Weapon.Abilities _abilities)
    {
        abilities = _abilities;
    }

    void Start()
    {
        controller = GetComponent<RootCharacterController>();
    }

    void Update()
    {
        if (abilities == null || abilities.weaponCategory == WeaponObject.weaponCategory.special || controller.characterState != CharacterStates.Active)
            return;
        float distance = controller.playerAiming ? aimedFireDistance : normalFireDistance;
        RaycastHit[] hits = Physics.RaycastAll(controller.GetFireRay(), distance);
        System.Array.Sort(hits, new Service.HitsSorter());
        foreach (RaycastHit hit in hits)
        {
            Transform root = hit.collider.transform.root;
            if (hit.collider.isTrigger || root == transform)
                continue;
            I_ThisObjCanGetDamage target = root.GetComponent<I_ThisObjCanGetDamage>();
            if (target != null && target.GetMyFraction() == Fraction.Foe && target.GetCurrentCharacterState() == CharacterStates.Active && !CameraFoVService.IsRemoved(root))
                controller.ShootPressed();
            return;
        }
    }
}
