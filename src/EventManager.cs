/*
 * A single EventManager stores itself in the static Instance during Awake. Its Start coroutine
 * waits until MainInGameLogic exists and reports Initialized, and only then builds the
 * NPCBodyCounter and raises isEventManagerCountedBots. The static Invoke routes each event by
 * type: NPC deaths go to the counter, and companion unconsciousness shows an orange localized
 * popup. Events raised before Awake, or deaths raised before the counter exists, are dropped
 * without any error.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The level's events. It counts the enemies to kill once the level's characters and wave managers
/// exist, and hands each NPC death to that count.
/// </summary>
public class EventManager : MonoBehaviour
{
    public class SimpleEvent
    {
        public enum EventType
        {
            NPC_Death,
            CompanionUnconscious
        }

        public EventType type;
        public GameObject sender;
        public string message;

        public SimpleEvent(EventType _type, GameObject _sender, string _message = "")
        {
            type = _type;
            sender = _sender;
            message = _message;
        }
    }

    /// <summary>
    /// Assigned in Awake, so with several EventManagers in a scene the last one to wake replaces
    /// the others.
    /// </summary>
    public static EventManager Instance;
    public bool isEventManagerCountedBots;
    public NPCBodyCounter NpcBodyCounter { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    IEnumerator Start()
    {
        // The counter is built only after the level logic has initialized; creating it earlier
        // would count an incomplete level.
        yield return new WaitUntil(() => MainInGameLogic.GetInstance() != null && MainInGameLogic.GetInstance().Initialized);
        NpcBodyCounter = new NPCBodyCounter();
        isEventManagerCountedBots = true;
    }

    public static void Invoke(SimpleEvent _event)
    {
        if (Instance == null)
            return;
        switch (_event.type)
        {
            case SimpleEvent.EventType.NPC_Death:
                // A death that arrives while Start is still waiting finds the counter null and is
                // not counted.
                if (Instance.NpcBodyCounter != null)
                    Instance.NpcBodyCounter.OnNPCDeath(_event.sender);
                break;
            case SimpleEvent.EventType.CompanionUnconscious:
                OnScreenMessager.PopupMessage(Localization.value("companion unconscious"), Defaults.OrangeColor);
                break;
        }
    }
}
