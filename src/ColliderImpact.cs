using UnityEngine;

/// <summary>
/// What a shot hits here: the kind of surface, whether the bullet goes through, and whether the
/// surface shows no impact.
/// </summary>
public class ColliderImpact : MonoBehaviour
{
    public Impacts.ImpactType impactType;
    public bool canBePierced;
    public bool isTransparent;
}
