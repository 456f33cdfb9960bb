// Stand-in for the UHUD damage indicator asset (bl_*): the HUD effects of damage to the player.
// The components keep the values they are given: the player, the health, the damage senders.
using System.Collections.Generic;
using UnityEngine;

public class bl_DamageInfo
{
    public float Damage;
    public GameObject Sender;

    public bl_DamageInfo(float _damage)
    {
        Damage = _damage;
    }
}

public static class bl_DamageDelegate
{
    public delegate void DamageEvent(bl_DamageInfo _info);

    public static DamageEvent OnDamageEvent = delegate { };
}

public static class bl_IndicatorUtils
{
    /// <summary>
    /// Shows on the HUD from which side the damage came.
    /// </summary>
    public static void SetIndicator(GameObject _sender)
    {
        bl_IndicatorManager manager = Object.FindObjectOfType<bl_IndicatorManager>();
        if (manager != null)
            manager.senders.Add(_sender);
    }
}

/// <summary>
/// On the object DamageHUD: the player the indicators point from and the senders they point to.
/// </summary>
public class bl_IndicatorManager : MonoBehaviour
{
    public Transform player;
    public List<GameObject> senders = new List<GameObject>();

    public void SetPlayer(Transform _player)
    {
        player = _player;
    }
}

/// <summary>
/// On the object DamageHUD: the health the damage screen effect follows.
/// </summary>
public class bl_HudDamageManager : MonoBehaviour
{
    public float maxHealth;
    public float health;

    public void SetMaxHealth(float _health)
    {
        maxHealth = health = _health;
    }

    void OnEnable()
    {
        bl_DamageDelegate.OnDamageEvent += OnDamage;
    }

    void OnDisable()
    {
        bl_DamageDelegate.OnDamageEvent -= OnDamage;
    }

    void OnDamage(bl_DamageInfo _info)
    {
        health = Mathf.Max(0f, health - _info.Damage);
    }
}
