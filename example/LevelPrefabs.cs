/*
 * LevelPrefabs.cs builds placeholder prefabs in code and registers them under the resource paths
 * that scripts load. For each weapon name it registers a gun, an effect, a loot pickup, an icon
 * and the shot and reload sounds, then adds the grenade, the impacts, the markers, the footstep
 * object and the boss panel. Npc builds a whole character from Body, which in turn uses Frame.
 * LevelCombatPrefabs and LevelHelpersPrefabs use Npc for their bots and are registered from
 * Register.
 */
using System.Reflection;
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.AI;
using static SceneKit;

/// <summary>
/// The prefabs and sounds that the level scripts load by path, built in code (no art), and the
/// characters shared by the level scenes and the wave prefabs.
/// </summary>
public static class LevelPrefabs
{
    /// <summary>
    /// Each name yields six resources. For example, "uzi" gives weaponprefabs/uzi,
    /// prefabs/weapon_effects/uzi_effect, prefabs/loot/uzi, gui/weaponicons/uzi,
    /// audio/weapons/uzi_shot and audio/weapons/uzi_reload.
    /// </summary>
    public static readonly string[] weapons = { "gun", "silencer", "tes9", "uzi", "m16", "ak47", "rifle", "shotgun", "rocketlauncher" };

    public static void Register()
    {
        foreach (string name in weapons)
        {
            PlayerLoop.RegisterResource("weaponprefabs/" + name, Gun(name));
            PlayerLoop.RegisterResource("prefabs/weapon_effects/" + name + "_effect", Effect(name + "_effect"));
            PlayerLoop.RegisterResource("prefabs/loot/" + name, Loot(name));
            PlayerLoop.RegisterResource("gui/weaponicons/" + name, Sprite.Create(name));
            Sound("audio/weapons/" + name + "_shot");
            Sound("audio/weapons/" + name + "_reload");
        }
        // This is a second, separate gun object named "gun" under an extra path, not the one
        // registered in the loop.
        PlayerLoop.RegisterResource("weaponprefabs/gun1", Gun("gun"));
        PlayerLoop.RegisterResource("weaponprefabs/throwweapon", Grenade());
        PlayerLoop.RegisterResource("prefabs/grenade", PlayerLoop.CreateAsset("grenade"));
        PlayerLoop.RegisterResource("prefabs/weapon_effects/explosion", Effect("explosion"));
        PlayerLoop.RegisterResource("prefabs/impacts/Concrete", Effect("impact_concrete"));
        PlayerLoop.RegisterResource("prefabs/impacts/Flesh", Effect("impact_flesh"));
        // The empty name makes Loot build the "money" pickup, whose LootItem carries an empty
        // weapon name.
        PlayerLoop.RegisterResource("prefabs/loot/money", Loot(""));
        PlayerLoop.RegisterResource("prefabs/markers/enemy", Marker("enemy_marker"));
        PlayerLoop.RegisterResource("prefabs/markers/ally", Marker("ally_marker"));
        PlayerLoop.RegisterResource("prefabs/misc/footstepcharacterobject", Footstep());
        PlayerLoop.RegisterResource("gui/panels/bossinfopanel", BossPanel());
        // The character paths keep the capital letters exactly as written here, unlike most paths
        // in this file.
        PlayerLoop.RegisterResource("Prefabs/Character/enemy", Npc(PlayerLoop.CreateAsset("enemy"), Fraction.Foe));
        PlayerLoop.RegisterResource("Prefabs/Character/ally", Npc(PlayerLoop.CreateAsset("ally"), Fraction.Friendly));
        // The combat prefabs are built with Npc and register their own panels and bots.
        LevelCombatPrefabs.Register();
        foreach (string sound in new[] { "audio/weapons/deploy1", "audio/weapons/throwweapon_shot", "Audio/footsteps/footstep1", "Audio/footsteps/footstep2", "audio/gui/click" })
            Sound(sound);
        LevelHelpersPrefabs.Register();
    }

    static void Sound(string _path)
    {
        // The clip is named after the last path segment: "audio/weapons/uzi_shot" gives
        // "uzi_shot". A path with no slash gives -1 + 1 = 0, so the clip takes the whole path as
        // its name.
        PlayerLoop.RegisterResource(_path, AudioClip.Create(_path.Substring(_path.LastIndexOf('/') + 1)));
    }

    static GameObject Gun(string _name)
    {
        GameObject gun = PlayerLoop.CreateAsset(_name);
        gun.AddComponent<Gun>();
        gun.AddComponent<WeaponBase>().weaponName = _name;
        // The firepoint sits 0.4 forward and 0.05 up from the gun, in the gun's local space.
        Obj("firepoint", gun.transform).transform.localPosition = new Vector3(0f, 0.05f, 0.4f);
        return gun;
    }

    /// <summary>
    /// The grenade in the hand, whose explosion is its own.
    /// </summary>
    static GameObject Grenade()
    {
        GameObject grenade = PlayerLoop.CreateAsset("throwweapon");
        ThrowWeapon weapon = grenade.AddComponent<ThrowWeapon>();
        weapon.weaponName = "throwweapon";
        // The explosive's launcher is the grenade's own ThrowWeapon, so the grenade needs no other
        // object to explode.
        grenade.AddComponent<Explosive>().launcher = weapon;
        return grenade;
    }

    static GameObject Effect(string _name)
    {
        GameObject effect = PlayerLoop.CreateAsset(_name);
        Obj("Particles", effect.transform).AddComponent<ParticleSystem>();
        return effect;
    }

    static GameObject Loot(string _weaponName)
    {
        GameObject loot = PlayerLoop.CreateAsset(_weaponName == "" ? "money" : _weaponName + "_loot");
        // The pickup is on Ignore Raycast and has a trigger sphere of radius 1, so it is found by
        // touching it rather than by shots or rays.
        loot.layer = LayerMask.NameToLayer("Ignore Raycast");
        SphereCollider area = loot.AddComponent<SphereCollider>();
        area.isTrigger = true;
        area.radius = 1f;
        loot.AddComponent<LootItem>().weaponName = _weaponName;
        return loot;
    }

    static GameObject Marker(string _name)
    {
        GameObject marker = PlayerLoop.CreateAsset(_name);
        // The enemy and ally markers are built the same way, with the same component, and differ
        // only by name.
        marker.AddComponent<EnemyNPCMapMarker>();
        return marker;
    }

    static GameObject Footstep()
    {
        GameObject footstep = PlayerLoop.CreateAsset("footstepcharacterobject");
        footstep.AddComponent<AudioSource>();
        footstep.AddComponent<FootStep>();
        return footstep;
    }

    static GameObject BossPanel()
    {
        GameObject panel = PlayerLoop.CreateAsset("BossInfoPanel");
        BossInfoPanel info = panel.AddComponent<BossInfoPanel>();
        info.bossName = Label("BossName", panel.transform);
        info.healthBar = Slide("BossHealth", panel.transform, 0f, 100f);
        // The health mask is 400 by 20 and carries the BossHealthChange that the panel holds as
        // healthMask. The health slider runs from 0 to 100.
        RectTransform mask = UI("BossHealthMask", panel.transform).GetComponent<RectTransform>();
        mask.sizeDelta = new Vector2(400f, 20f);
        info.healthMask = mask.gameObject.AddComponent<BossHealthChange>();
        return panel;
    }

    static Transform Bone(string _name, GameObject _root, float _x, float _y, float _z)
    {
        // Each bone is a direct child of the root, not nested in the others, and its position is
        // local to the root.
        Transform bone = Obj(_name, _root.transform).transform;
        bone.localPosition = new Vector3(_x, _y, _z);
        return bone;
    }

    /// <summary>
    /// A standing body's physics: rigidbody, capsule, animator and ragdoll.
    /// </summary>
    public static void Frame(GameObject _root)
    {
        _root.AddComponent<Rigidbody>();
        CapsuleCollider body = _root.AddComponent<CapsuleCollider>();
        // The capsule's centre is 1 up and it is 1.8 tall, so it spans from 0.1 to 1.9 above the
        // root.
        body.center = new Vector3(0f, 1f, 0f);
        body.height = 1.8f;
        body.radius = 0.35f;
        _root.AddComponent<Animator>();
        _root.AddComponent<RagDollPhysX>();
    }

    /// <summary>
    /// A character's body: physics, ragdoll, bones as the scripts look them up (hips, head, head
    /// top, right hand for the weapon, toes for the footsteps), and its CharacterMain.
    /// </summary>
    public static CharacterMain Body(GameObject _root, CharacterType _type, Fraction _fraction)
    {
        Frame(_root);
        _root.AddComponent<AudioSource>();
        // The bone names, including the "mixamorig:" prefix and the plain "head", are matched
        // exactly. The hips carry a kinematic rigidbody and a box, and the head carries a sphere
        // collider of radius 0.15.
        Transform hips = Bone("mixamorig:Hips", _root, 0f, 1f, 0f);
        hips.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        hips.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.5f, 0.3f);
        Transform head = Bone("head", _root, 0f, 1.7f, 0f);
        head.gameObject.AddComponent<SphereCollider>().radius = 0.15f;
        head.gameObject.AddComponent<TurnMyCollider>();
        Bone("mixamorig:HeadTop_End", _root, 0f, 1.85f, 0f);
        Bone("mixamorig:RightHand", _root, 0.25f, 1.3f, 0.3f);
        Bone("mixamorig:LeftToeBase", _root, -0.1f, 0.03f, 0.1f);
        Bone("mixamorig:RightToeBase", _root, 0.1f, 0.03f, 0.1f);
        CharacterMain character = _root.AddComponent<CharacterMain>();
        character.myType = _type;
        character.myFraction = _fraction;
        // 100 is only the starting health. Callers change it afterwards, for example to 60 for the
        // grunt and 200 for the boss.
        character.InitialCharacterHealth = 100f;
        return character;
    }

    /// <summary>
    /// An enemy (Foe) or an ally (Friendly, a companion unless _companion is false): gun, AI with its
    /// navigation anchor, move target (Cone) and view.
    /// </summary>
    public static GameObject Npc(GameObject _root, Fraction _fraction, bool _companion = true)
    {
        // Only Friendly with _companion true makes a Companion with CompanionCharacterController.
        // Friendly with false, such as the gangster, and every Foe become a Mob with a plain
        // RootCharacterController.
        bool ally = _fraction == Fraction.Friendly && _companion;
        CharacterMain character = Body(_root, ally ? CharacterType.Companion : CharacterType.Mob, _fraction);
        character.accuracy = 0.6f;
        character.expForKill = 100;
        character.startWeapon = Weapon.allowedStartWeaponNames.gun;
        RootCharacterController controller = ally ? _root.AddComponent<CompanionCharacterController>() : _root.AddComponent<RootCharacterController>();
        controller.moveSpeed = new Vector2(2f, 3f);
        _root.AddComponent<CharacterMotor>();
        MobAI mob = _root.AddComponent<MobAI>();
        // The AI is set to keep between 3 and 6 from its defend target.
        mob.minDistanceFromDefendTarget = 3f;
        mob.maxDistanceFromDefendTarget = 6f;
        // The inspector holds the fire parameters (a private serialized field) at their defaults.
        typeof(MobAI).GetField("fireParams", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mob, new MobAI.AIFireParam());
        // The NavMeshAgent sits on a child anchor, not on the root, together with its
        // NavigationAgentScript.
        GameObject anchor = Obj("NavigationAnchor", _root.transform);
        anchor.AddComponent<NavMeshAgent>();
        anchor.AddComponent<NavigationAgentScript>();
        Obj("Cone", _root.transform).AddComponent<MeshRenderer>();
        Obj("BotView", _root.transform).AddComponent<BotViewController>().Height = 1.5f;
        return _root;
    }
}
