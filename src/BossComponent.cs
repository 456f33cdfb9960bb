/*
 * Shows a localized boss-arrival message that closes after four seconds, then builds a boss health
 * panel under the main in-game canvas. The panel's SetHealth follows the sibling CharacterMain's
 * health changes until OnDisable, and the panel is destroyed when that character dies.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossComponent : MonoBehaviour
{
    private CharacterMain bossCharacterMain;
    public GameObject panel;

    BossInfoPanel bossInfoPanel;

    // Use this for initialization
    void Start ()
    {
        // Must run before InstantiatePanel, which reads this character's initial health and
        // subscribes to its events.
        bossCharacterMain = GetComponent<CharacterMain>();
        ShowMessage();
        InstantiatePanel();
    }

    private void OnDisable()
    {
        bossCharacterMain.OnHealthChange -= bossInfoPanel.SetHealth;
    }
    // Update is called once per frame
    void Update () {
		
	}

    void ShowMessage ()
    {
        OnScreenMessager.InfoMessage(Localization.value("boss appears", string.Empty), false);
        OnScreenMessager.CloseMessageBox(4.0f);  
    }

    void InstantiatePanel()
    {
        GameObject bossInfoPanelPrefab = ResourceManager.instance.GetResourceItemAsObject("gui/panels/bossinfopanel") as GameObject;
        Transform canvasTransform = MainProcessLogic.GetMainInGameCanvas();

        panel = Instantiate(bossInfoPanelPrefab, canvasTransform);
        panel.transform.SetParent(canvasTransform);

        bossInfoPanel = panel.GetComponent<BossInfoPanel>();
        // The panel's starting health is the boss's initial health passed through
        // HealthLevelMultiplier, shown with a localized boss name.
        bossInfoPanel.Init(MainInGameLogic.GetInstance().HealthLevelMultiplier(bossCharacterMain.InitialCharacterHealth), Localization.value("boss name", string.Empty));

        bossCharacterMain.OnHealthChange += bossInfoPanel.SetHealth;
        bossCharacterMain.OnDieCharacterEvent += OnDie;
    }

    void OnDie(CharacterMain _characterMain)
    {
        Destroy(panel);
    }
}
