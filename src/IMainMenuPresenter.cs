/*
 * The contract between the main menu view and its presenter. Initialize receives the view, market,
 * briefing, tutorial, in-app manager, loot box and level selection objects in one call.
 * InAppManager reaches the presenter through MainMenuView.instance and reports each purchase
 * outcome through inAppConnectionError, adRemoved, AddSoftMoney or AddHardMoney.
 * BriefingScreenPanelRoot reads getGameData to check energy before starting a level.
 */
using UnityEngine;

/// <summary>
/// What the menu's view, market and tutorial ask of the presenter.
/// </summary>
public interface IMainMenuPresenter
{
    /// <summary>
    /// InAppManager passes the product's pAmount here after a successful purchase, for example 10,
    /// 35 or 120.
    /// </summary>
    void AddHardMoney(int value);
    void AddSoftMoney(int value);
    void DecrementEnergy();
    InAppManager.Products GetInapProductByButtonIndex(string _buyType, int _index);
    void Initialize(IMainMenuView view, MarketView marketView, BriefingManager briefingView, MenuTutorialView tutorial, InAppManager manager, LootBoxController lootBoxController, LevelSelectionView levelSelectionView);
    void RewardEnergyButtonPressed();
    void ShowCurrencyScreen();
    void ShowDetailsScreen(WeaponObject _weaponObject);
    void adRemove();
    /// <summary>
    /// InAppManager calls this after a successful no_ads purchase.
    /// </summary>
    void adRemoved();
    void addEnergy(int value);
    void addHardMoneyDebug();
    void addLootBox();
    void addSoftMoneyDebug();
    void addXp(int value);
    void autoAimPressed(bool value);
    void backPressed();
    void briefingPressed(GameObject screen);
    void buttonClicked();
    void buyCurrency(string type);
    void characterPressed();
    void collectLootBoxReward(LootBoxTypes.RewardType type);
    void currencyBuyPressed(int inapIndex);
    void currencyScreenPressed(string type);
    void difficultyChanged(int value);
    void energyBuyPressed();
    void freeScreenPressed();
    double getEnergyTimerLastTimeChecked();
    GameData getGameData();
    void hideBannerAds();
    void hideLootBox();
    /// <summary>
    /// InAppManager.BuyProductID calls this when the product has no table entry or
    /// BillingService.Purchase returns false.
    /// </summary>
    void inAppConnectionError();
    void languageChanged(string value);
    void levelSelected(int index);
    void marketFromBriefingPressed(WeaponObject weapon);
    void marketPressed();
    void marketWeaponsPressed();
    void musicStateChanged(int value);
    void playPressed(GameObject screen);
    void qualityChanged(int value);
    void removeLootBox();
    void resetGameDataDebug();
    void resetXp();
    void resolutionChanged(int value);
    void restoreDefaultSettings();
    void rewardHard();
    void rewardSoft();
    void saveEnergyTimerLastTimeChecked(double time);
    void saveGameData(GameData data);
    void saveWeaponDemoTimerLastTimeChecked(double time);
    void sensitivityChanged(float value);
    void settingsPressed(GameObject screen);
    void shadowsChanged();
    void showBannerAds();
    void showEnergyPanel();
    void showLootBox();
    void showWeaponWheePressed();
    void soundStateChanged(int value);
    void startGameObsolete();
    void volumeChanged(float value);
    void weaponBecameAvailable(WeaponObject weaponObject);
    void weaponViewed(WeaponObject weaponObject);
}
