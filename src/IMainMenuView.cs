/// <summary>
/// What the menu's presenter, market and timer ask of the view.
/// </summary>
public interface IMainMenuView
{
    /// <summary>
    /// BriefingScreenPanelRoot calls briefingButtonPressed and removeEnergy on MainMenuView
    /// directly, so those members are not part of this interface.
    /// </summary>
    void CheckLevelUp();
    void adRemovedWindow();
    void addEnergy(int value);
    void checkAdButton(bool value);
    void clickSound();
    void hideLootBox();
    void hideScrollViews();
    void inAppConnectionFailed();
    void loadGame(string _levelName, bool isAdsEnabled);
    void mainCategoryNewWeaponDisable();
    void mainCategoryNewWeaponEnable();
    void playSound(MainMenuView.SoundType type);
    void resetWeaponsNewLabel(WeaponObject[] weapons);
    void saveEnergyTimerLastTimeChecked(double value, string universalTime);
    void saveWeaponDemoTimerLastTimeChecked(double value, string universalTime);
    void secondaryCategoryNewWeaponDisable();
    void secondaryCategoryNewWeaponEnable();
    void setMarketButtonNewWeaponDisabled();
    void setMarketButtonNewWeaponEnabled();
    /// <summary>
    /// Costs arrive as ready strings and amounts as ints, four of each, so the view does no price
    /// formatting.
    /// </summary>
    void showCurrency(string cost1, string cost2, string cost3, string cost4, int recieve1, int recieve2, int recieve3, int recieve4);
    void showDifficultyLevel(int value);
    void showEnergyError();
    void showFree();
    void showLanguageChanged(string value);
    void showLootBox();
    void showMusicStateCheckbox(int value);
    void showQualityLevel(int value);
    void showResolutionLevel(int value);
    void showSensitivityLevel(float value);
    void showSoundStateCheckBox(int value);
    void showVolumeValue(float value);
    void specialCategoryNewWeaponDisable();
    void specialCategoryNewWeaponEnable();
    void toggleContrastEffect(bool value);
    void updateAutoAimToggle(bool value);
    void updateCurrency();
    /// <summary>
    /// This takes the current value and the cap separately, for example GameData's energy and
    /// energyMax, which are 5 and 5 after a reset.
    /// </summary>
    void updateEnergyBar(int value, int valueMax);
    void updateLootBoxesCount(int count);
    /// <summary>
    /// The parameter types and order line up with GameData.XP's getPercentInToLevel,
    /// getCurrentLevel, getCurrentXp and getCurrentXpReq.
    /// </summary>
    void updateXp(float xpValue, int levelValue, int xpCur, int xpReq);
    void volumeChanged(float value);
    void weaponViewed(WeaponObject weaponObject);
}
