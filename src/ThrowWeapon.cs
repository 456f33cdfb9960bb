using System.Collections;
using UnityEngine;

/// <summary>
/// The grenade in the hand. A throw takes one grenade; at the apogee of the throw (the animation's
/// event, or its time) the grenade flies to where the character aims and explodes through the
/// Explosive on this object.
/// </summary>
public class ThrowWeapon : WeaponBase
{
    public bool onApogee;
    public float throwDistance = 15f;
    public float apogeeTime = 0.5f;
    public float flightTime = 1f;
    public float fuseTime = 0.5f;

    public override void Shoot(RootCharacterController Shooter)
    {
        Weapon.WeaponResource grenades = GetWeaponResource();
        if (grenades.rounds + grenades.allHavingrounds < 1 || !IsWeaponReadyToShot())
            return;
        if (grenades.rounds > 0)
            grenades.rounds--;
        else
            grenades.allHavingrounds--;
        lastFireTime = Time.time;
        AmmoShowCountRefresh();
        StartCoroutine(Throw(Shooter));
    }

    IEnumerator Throw(RootCharacterController _shooter)
    {
        onApogee = false;
        GetOwner().GetComponent<Animator>().SetTrigger("Throw");
        float apogee = Time.time + apogeeTime;
        yield return new WaitUntil(() => onApogee || Time.time >= apogee);
        ShootProcess(_shooter);
        Vector3 target = AimPoint(_shooter.GetFireRay());
        GameObject grenade = Instantiate(ResourceManager.instance.GetResourceItemAsObject("prefabs/grenade") as GameObject, transform.position, Quaternion.identity);
        Vector3 start = grenade.transform.position;
        for (float t = 0f; t < flightTime; t += Time.deltaTime)
        {
            grenade.transform.position = Vector3.Lerp(start, target, t / flightTime) + Vector3.up * (float)System.Math.Sin(Mathf.PI * t / flightTime);
            yield return null;
        }
        grenade.transform.position = target;
        yield return new WaitForSeconds(fuseTime);
        Destroy(grenade);
        GetComponent<Explosive>().Explode(target, weaponAbilities.damage);
    }

    /// <summary>
    /// The first solid thing on the aim ray other than the thrower, or the end of the throw.
    /// </summary>
    Vector3 AimPoint(Ray _ray)
    {
        RaycastHit[] hits = Physics.RaycastAll(_ray, throwDistance);
        System.Array.Sort(hits, new Service.HitsSorter());
        foreach (RaycastHit hit in hits)
            if (!hit.collider.isTrigger && hit.collider.transform.root != owner.transform)
                return hit.point;
        return _ray.GetPoint(throwDistance);
    }
}
