using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bullet impacts: the surface of a hit collider (its ColliderImpact, or that of a parent) and the
/// effect at the hit point.
/// </summary>
public class Impacts
{
    public enum ImpactType
    {
        Concrete,
        Flesh,
        Metal,
        Wood
    }

    const float EFFECT_TIME = 2f;

    public static class CollidersCache
    {
        static readonly Dictionary<Collider, ColliderImpact> cache = new Dictionary<Collider, ColliderImpact>();

        /// <summary>
        /// The collider's ColliderImpact or its nearest parent's; null when none has one.
        /// </summary>
        public static ColliderImpact GetImpact(Collider _collider)
        {
            ColliderImpact impact;
            if (cache.TryGetValue(_collider, out impact) && impact != null)
                return impact;
            impact = _collider.GetComponentInParent<ColliderImpact>();
            if (impact != null)
                cache[_collider] = impact;
            return impact;
        }
    }

    public void Impact(RaycastHit _hit)
    {
        ColliderImpact impact = CollidersCache.GetImpact(_hit.collider);
        if (impact != null && impact.isTransparent)
            return;
        ImpactType type = impact == null ? ImpactType.Concrete : impact.impactType;
        GameObject prefab = ResourceManager.instance.GetResourceItemAsObject("prefabs/impacts/" + type) as GameObject;
        if (prefab != null)
            Object.Destroy(Object.Instantiate(prefab, _hit.point, Quaternion.LookRotation(_hit.normal)), EFFECT_TIME);
    }
}
