using System;
using System.Collections.Generic;
using ThirdPersonCover;
using UnityEngine;

/// <summary>
/// A bot's missions, the current one first. About twice a second it picks the nearest living
/// character of a hostile fraction as the aim target and chooses: with no target, follow the
/// defend/follow target when too far from it or stay (Idle); a target out of fire range or out of
/// sight is approached (MoveToTarget); one in range and in sight gets a mission drawn by the bot's
/// weights (TargetShoot when it has none). SearchForHide sends the bot to the nearest cover within
/// its hiding radius that it has not just left (HideZoneLastTimeVerifier), while the target stays in
/// range; standing in it, the bot takes cover and aims from it (AimFromHide) until the next choice.
/// </summary>
public class AIMissionManager
{
    [Serializable]
    public class MissionsTypeWeight
    {
        public AIMissionsType missionType;
        public float weight = 1f;
    }

    public List<AIMissionItem> missions = new List<AIMissionItem>();

    readonly GameObject owner;
    readonly MobAI mob;
    readonly CharacterMain character;
    readonly RootCharacterController controller;
    readonly HideZoneLastTimeVerifier hideZones = new HideZoneLastTimeVerifier();
    Cover hide;
    float nextChoiceTime;

    public AIMissionManager(GameObject _owner)
    {
        owner = _owner;
        mob = _owner.GetComponent<MobAI>();
        character = _owner.GetComponent<CharacterMain>();
        controller = _owner.GetComponent<RootCharacterController>();
    }

    public void OneFrameOperation()
    {
        Cover cover = controller.characterMotor.GetCoverState().Main;
        hideZones.Update(cover == null ? null : cover.gameObject);
        if (hide != null && cover == null && hide.Contains(owner.transform.position))
        {
            controller.Hide();
            hide = null;
            missions.Clear();
            missions.Add(new AIMissionItem(AIMissionsType.AimFromHide, mob.aimTarget));
            mob.SetNewMoveTargetPosition(owner.transform.position);
        }
        if (Time.time < nextChoiceTime)
            return;
        nextChoiceTime = Time.time + UnityEngine.Random.Range(0.5f, 0.8f);
        ChooseMission();
    }

    public void ChooseMission()
    {
        if (character.GetCurrentCharacterState() != CharacterStates.Active)
        {
            missions.Clear();
            return;
        }
        Transform target = FindTarget();
        mob.aimTarget = target;
        Transform follow = mob.globalDefendOrFollowTarget;
        AIMissionItem mission;
        if (target == null || owner.Distance(target.gameObject) > mob.FireDistance || (hide == null && !mob.DoICanToSeeTheTarget()))
        {
            hide = null;
            if (target != null)
                mission = new AIMissionItem(AIMissionsType.MoveToTarget, target);
            else if (follow != null && owner.Distance(follow.gameObject) > mob.maxDistanceFromDefendTarget)
                mission = new AIMissionItem(AIMissionsType.MoveToTarget, follow);
            else
                mission = new AIMissionItem(AIMissionsType.Idle, null);
        }
        else
        {
            AIMissionsType type = hide != null ? AIMissionsType.SearchForHide : DrawMissionType();
            if (type == AIMissionsType.SearchForHide && hide == null)
                hide = FindHide();
            if (hide != null)
                mission = new AIMissionItem(AIMissionsType.MoveToTarget, hide.transform);
            else
                mission = new AIMissionItem(type == AIMissionsType.SearchForHide ? AIMissionsType.TargetShoot : type, target);
        }

        missions.Clear();
        missions.Add(mission);
        if (mission.GetMissionType() == AIMissionsType.MoveToTarget || mission.GetMissionType() == AIMissionsType.KillTarget)
            mob.SetNewTarget(mission.target);
        else
            mob.SetNewMoveTargetPosition(owner.transform.position);
    }

    AIMissionsType DrawMissionType()
    {
        float sum = 0f;
        foreach (MissionsTypeWeight weight in mob.missionsTypeWeight)
            sum += weight.weight;
        float draw = UnityEngine.Random.Range(0f, sum);
        foreach (MissionsTypeWeight weight in mob.missionsTypeWeight)
        {
            if (draw < weight.weight)
                return weight.missionType;
            draw -= weight.weight;
        }
        return AIMissionsType.TargetShoot;
    }

    /// <summary>
    /// The nearest cover within the hiding radius, and within fire distance of the target, that the
    /// bot may use; null when there is none.
    /// </summary>
    Cover FindHide()
    {
        Cover nearest = null;
        foreach (Cover cover in UnityEngine.Object.FindObjectsOfType<Cover>())
            if (owner.Distance(cover.gameObject) < mob.HidingPlacesRadius && cover.gameObject.Distance(mob.aimTarget.gameObject) < mob.FireDistance
                && hideZones.CanToUseThisZone(cover.gameObject) && !cover.Contains(owner.transform.position)
                && (nearest == null || owner.Distance(cover.gameObject) < owner.Distance(nearest.gameObject)))
                nearest = cover;
        return nearest;
    }

    /// <summary>
    /// The nearest active damageable object of a hostile fraction within the bot's sense distance.
    /// </summary>
    Transform FindTarget()
    {
        Fraction own = character.GetMyFraction();
        Transform nearest = null;
        float nearestDistance = mob.senseDistance;
        foreach (var item in MainInGameLogic.GetInstance().mainvariables.destroyableObjects)
        {
            Fraction other = item.Value.GetMyFraction();
            if (item.Key == null || item.Key == owner || other == own || other == Fraction.Neutral || own == Fraction.Neutral)
                continue;
            if (item.Value.GetCurrentCharacterState() != CharacterStates.Active)
                continue;
            float distance = owner.Distance(item.Key);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = item.Key.transform;
            }
        }
        return nearest;
    }
}

/// <summary>
/// One mission of a bot: its type and the transform it is about.
/// </summary>
public class AIMissionItem
{
    readonly AIMissionsType missionType;
    public Transform target;

    public AIMissionItem(AIMissionsType _type, Transform _target)
    {
        missionType = _type;
        target = _target;
    }

    public AIMissionsType GetMissionType()
    {
        return missionType;
    }
}
