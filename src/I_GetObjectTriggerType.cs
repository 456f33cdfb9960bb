/// <summary>
/// Tells triggers which kind of object entered them.
/// </summary>
public interface I_GetObjectTriggerType
{
    ObjectTriggerType GetTriggerType();
}
