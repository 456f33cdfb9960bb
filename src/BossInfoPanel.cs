using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boss's name and health on the canvas: a bar with the value and a mask that follows it.
/// </summary>
public class BossInfoPanel : MonoBehaviour
{
    public Text bossName;
    public Slider healthBar;
    public BossHealthChange healthMask;

    public void Init(float _maxHealth, string _name)
    {
        bossName.text = _name;
        healthBar.maxValue = _maxHealth;
        healthBar.value = _maxHealth;
        healthMask.SetHealthValue(_maxHealth);
    }

    public void SetHealth(float _health, float _change)
    {
        healthBar.value = _health;
        healthMask.SetHealthValue(_health);
    }
}
