/// <summary>
/// The trigger of a new wave: on the object of a ScenarioManager it starts its waves; elsewhere its
/// activation hands its wave (wave or savedWave) to the AddWave of the manager it is wired to.
/// </summary>
public class NewWaveEventTrigger : EventTrigger
{
    public ScenarioManager.Wave wave;
    public ScenarioManagerSaved.Wave savedWave;

    protected override object GetData()
    {
        return (object)wave ?? savedWave;
    }
}
