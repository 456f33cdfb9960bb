/// <summary>
/// Label texts for the menu, from the localization table.
/// </summary>
public static class GetLocalizedLabel
{
    public static string getLabel(string _key)
    {
        return Localization.value(_key);
    }
}
