public partial class MainMenuView : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Chooses the clip in playSound. Each member matches the MainMenuSounds field of the same
    /// name.
    /// </summary>
    public enum SoundType
    {
        EnergyGain,
        LevelUp,
        OpenCase,
        GainReward,
        BackButton,
        RestoreSettings,
        GunBuySecondary,
        GunBuyMain,
        GunBuySpecial,
        BuyAmmo,
        ModalWindow,
        BuyGrenade
    }

}
