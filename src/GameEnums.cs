/// <summary>
/// Enums shared by the menu and the levels.
/// </summary>
public enum CharacterType
{
    PlayerCharacter,
    Mob,
    Companion
}

/// <summary>
/// HideZone uses All to admit every fraction, and Explosive skips targets that share the launcher
/// owner's fraction.
/// </summary>
public enum Fraction
{
    Foe,
    Friendly,
    Neutral,
    Police,
    All
}

public enum HidingPlaceType
{
    None,
    Horizontal,
    Vertical
}

/// <summary>
/// EventTrigger fires only when the entering root reports exactly its activatedBy value.
/// </summary>
public enum ObjectTriggerType
{
    none,
    MainHero,
    Friendly,
    Foe,
    Neutral
}

public enum TimeType
{
    GameTime,
    RealTime
}

public enum AIMissionsType
{
    Idle,
    Wait,
    MoveToTarget,
    KillTarget,
    TargetShoot,
    SearchForHide,
    AimFromHide
}

public enum MainMenuState
{
    MainScreen,
    Briefing,
    Loading,
    MarketWeapons,
    WeaponDetails,
    More
}
