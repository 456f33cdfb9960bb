using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    /// <summary>
    /// The missions of a campaign: a card a mission, open once the mission before it is complete
    /// (all open with LevelsDebug on).
    /// A card leads to the mission's briefing.
    /// </summary>
    public class LevelSelectionPanelRoot : MarketScreenPanelRoot
    {
        public Button[] cards;
        public GameObject secondCardHighlight;
        int campaignIndex = 1;

        void Awake()
        {
            for (int i = 0; i < cards.Length; i++)
            {
                int mission = i + 1;
                cards[i].onClick.AddListener(() => MainMenuView.instance.GetComponent<MainMenuPresenter>().LevelSelected(campaignIndex, mission));
            }
        }

        public void SetCampaignIndex(int _campaignIndex)
        {
            campaignIndex = _campaignIndex;
            GameData gameData = MainMenuView.instance.presenter.getGameData();
            for (int i = 0; i < cards.Length; i++)
            {
                string previous = Service.SceneLoader.GenerateLevelName(campaignIndex, i);
                cards[i].interactable = i == 0 || LevelsDebug.enabled || (gameData.levels.ContainsKey(previous) && gameData.levels[previous].completed);
            }
        }

        /// <summary>
        /// Shown, the panel lets a waiting menu tutorial begin with its cards.
        /// </summary>
        public override void Show()
        {
            base.Show();
            MainMenuView.instance.container.mainmenuTutorial.canToStartTutor = true;
        }

        public void AllCardsSetIncactive()
        {
            foreach (Button card in cards)
                card.interactable = false;
        }

        public void HighLightSndCardTutorial(bool _state)
        {
            cards[1].interactable = _state;
            secondCardHighlight.SetActive(_state);
        }
    }
}
