using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The explosion of a launcher's shot: damage to everything of another fraction within the radius,
/// less with the distance. bodyCount counts the kills of the last explosion.
/// </summary>
public class Explosive : MonoBehaviour
{
    public WeaponBase launcher;
    public int bodyCount;
    public float radius = 5f;

    public void Explode(Vector3 _point, float _damage)
    {
        bodyCount = 0;
        Fraction ownFraction = launcher.GetOwner().GetComponent<I_ThisObjCanGetDamage>().GetMyFraction();
        var damaged = new HashSet<GameObject>();
        foreach (Collider collider in Physics.OverlapSphere(_point, radius))
        {
            GameObject root = collider.transform.root.gameObject;
            I_ThisObjCanGetDamage target = root.GetComponent<I_ThisObjCanGetDamage>();
            if (target == null || target.GetMyFraction() == ownFraction || !damaged.Add(root))
                continue;
            float distance = Vector3.Distance(_point, collider.ClosestPoint(_point));
            target.GetDamage(_damage * (1f - distance / radius), gameObject);
        }
        GameObject effect = ResourceManager.instance.GetResourceItemAsObject("prefabs/weapon_effects/explosion") as GameObject;
        if (effect != null)
            Destroy(Instantiate(effect, _point, Quaternion.identity), 3f);
    }
}
