using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boss's name and health bar on the canvas.
/// </summary>
public class BossInfoPanel : MonoBehaviour
{
    public Text bossName;
    public Slider healthBar;

    public void Init(float _maxHealth, string _name)
    {
        bossName.text = _name;
        healthBar.maxValue = _maxHealth;
        healthBar.value = _maxHealth;
    }

    public void SetHealth(float _health, float _change)
    {
        healthBar.value = _health;
    }
}
