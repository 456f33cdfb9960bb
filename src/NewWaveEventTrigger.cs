/// <summary>
/// The trigger that starts the waves of the ScenarioManager on the same object.
/// </summary>
public class NewWaveEventTrigger : EventTrigger
{
}
