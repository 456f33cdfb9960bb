using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Weapon names and states, the stats of each weapon (read from Resources/weapons.xml) and a
/// character's weapons with their rounds.
/// </summary>
public class Weapon
{
    public enum weaponnames
    {
        none,
        gun,
        silencer,
        tes9,
        uzi,
        m16,
        ak47,
        rifle,
        shotGun,
        rocketlauncher,
        throwweapon
    }

    /// <summary>
    /// The weapons an NPC can start with.
    /// </summary>
    public enum allowedStartWeaponNames
    {
        none,
        gun,
        silencer,
        uzi,
        m16,
        ak47,
        rifle,
        shotgun
    }

    public enum State
    {
        Normal,
        Replacing
    }

    /// <summary>
    /// The stats of one weapon: clip size, damage a hit, shots a second, accuracy (0..1) normal and
    /// aimed, crit chance in percent.
    /// </summary>
    public class Abilities
    {
        public string name;
        public int clipVol;
        public float damage;
        public float shotSpeed;
        public float accuracyNorm;
        public float accuracyAimed;
        public float critChance;
        public bool infiniteAmmo;
        public WeaponObject.weaponCategory weaponCategory;
        public bool isDefaultWeapon;
    }

    public class AbilitiesSet
    {
        readonly List<Abilities> abilities = new List<Abilities>();

        /// <summary>
        /// Reads the weapon elements of the XML data file.
        /// </summary>
        public AbilitiesSet(string _xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(_xml);
            foreach (XmlElement e in doc.GetElementsByTagName("weapon"))
            {
                abilities.Add(new Abilities
                {
                    name = e.GetAttribute("name"),
                    clipVol = int.Parse(e.GetAttribute("clipVol")),
                    damage = Number(e, "damage"),
                    shotSpeed = Number(e, "shotSpeed"),
                    accuracyNorm = Number(e, "accuracyNorm"),
                    accuracyAimed = Number(e, "accuracyAimed"),
                    critChance = Number(e, "critChance"),
                    infiniteAmmo = e.GetAttribute("infiniteAmmo") == "true",
                    weaponCategory = (WeaponObject.weaponCategory)Enum.Parse(typeof(WeaponObject.weaponCategory), e.GetAttribute("category")),
                    isDefaultWeapon = e.GetAttribute("default") == "true"
                });
            }
        }

        static float Number(XmlElement _e, string _name)
        {
            return float.Parse(_e.GetAttribute(_name), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The stats of the weapon (any case); null, after _onNotFound, when the file has none.
        /// </summary>
        public Abilities GetAbilitiesByInGameName(string _name, Action _onNotFound = null)
        {
            Abilities found = abilities.Find(a => string.Equals(a.name, _name, StringComparison.OrdinalIgnoreCase));
            if (found == null && _onNotFound != null)
                _onNotFound();
            return found;
        }
    }

    public class WeaponResource
    {
        public string menuWeaponName;
        public string inGameWeaponName;
        public weaponnames wtypeName;
        public bool isHaveAbilities;
        public bool isBought;
        public bool isWeaponinSlot;
        public int rounds;
        public int allHavingrounds;

        /// <summary>
        /// A weapon the character may take: it has stats, is bought and is in a slot.
        /// </summary>
        public bool IsWeaponCanBeUsed()
        {
            return isHaveAbilities && isBought && isWeaponinSlot;
        }
    }

    public class WeaponResourceSet
    {
        public List<WeaponResource> weaponResources = new List<WeaponResource>();

        public void Add(WeaponResource _resource)
        {
            weaponResources.Add(_resource);
        }

        public WeaponResource GetWeaponResource(string _inGameWeaponName)
        {
            return weaponResources.Find(r => string.Equals(r.inGameWeaponName, _inGameWeaponName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
