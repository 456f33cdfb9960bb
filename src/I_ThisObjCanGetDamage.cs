using UnityEngine;

/// <summary>
/// Everything that shots can damage: characters and damage dolls.
/// </summary>
public interface I_ThisObjCanGetDamage
{
    void GetDamage(float _damage, GameObject Sender, bool isHeadshot = false, bool _isCrit = false);
    Fraction GetMyFraction();
    Vector3 GetCenterOfMass();
    Rigidbody GetActualRigidBody();
    MonoBehaviour GetScript();
    CharacterStates GetCurrentCharacterState();
}
