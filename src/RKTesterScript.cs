/*
 * Keyboard test harness for play sessions. Only Update is driven by Unity. F1 deals 80% of max
 * health to the player with the player's gun as sender, F4 shows the next test line as an info
 * message, and F5 reloads and re-saves GameData through the main menu presenter. The other methods
 * hold further key bindings and helpers, such as weapon grants, achievement setup and physics
 * query loops.
 */
using System.Collections.Generic;
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.SceneManagement;


	public class RKTesterScript : MonoBehaviour
	{

		public static bool stopFlag = false;

        public GameObject companion;
        int stringNum;

		void Start ()
		{
		}

		void Update()
        {
            if (Input.GetKeyDown(KeyCode.F1))
            {
                var character = MainController.instance.GetPlayer().GetComponent<CharacterMain>();
                var gun = MainController.instance.GetPlayer().GetComponent<CharacterMotor>()._gun;
                // With 100 max health this deals 80 damage.
                character.GetDamage(character.maxCharacterHealth * 0.8f, gun.gameObject);
            }

            if (Input.GetKeyDown(KeyCode.F4))
            {
                OnScreenMessager.InfoMessage(GetNextString(), true);
            }

            if (Input.GetKeyDown(KeyCode.F5))
            {
                MainMenuView view = MainMenuView.instance;
                // F5 does nothing while no MainMenuView instance exists.
                if (view != null)
                {
                    GameData data = view.presenter.getGameData();
                    Debug.Log("just a cap");
                    view.presenter.saveGameData(data);
                }
            }
        }

		void PaintStart (GameObject _hero)
		{
		}

		void PaintStop (GameObject _hero)
		{
		}

		void GiveAllWeapons ()
		{
			// After one second, every player weapon is put in a slot, marked bought and set to 100
			// rounds.
			StartCoroutine (Extensions.WaitTime (this, 1f, () =>
			{
				CharacterMain character = MainController.instance.GetPlayer().GetComponent <CharacterMain> ();
				List <Weapon.WeaponResource> weapons = character.characterWeaponsSet.weaponResources;
				foreach (Weapon.WeaponResource wr in weapons)
				{
					wr.isWeaponinSlot = true;
					wr.isBought = true;
					wr.allHavingrounds = 100;
				}
			}));
		}

		private void Update2 () // add 1 throw to hero and 1 uzi to slot
		{
			if (Input.GetKeyDown (KeyCode.F1))
			{
				CharacterMain character = MainController.instance.GetPlayer().GetComponent<CharacterMain> ();
				Weapon.WeaponResourceSet set = character.characterWeaponsSet;
				Weapon.WeaponResource res = set.GetWeaponResource ("throwweapon");
				res.allHavingrounds = 1;
				res = set.GetWeaponResource ("uzi");
				res.isWeaponinSlot = true;
			}
		}

		private void UpdateFinishPanels ()
		{
			// F1 and F2 start the win and death flows on MainInGameLogic, F8 closes the static
			// message, and F4 shows the next line.
			if (Input.GetKeyDown (KeyCode.F1))
			{
				MainInGameLogic.GetInstance ().AllEnemiesDead ();
			}

			if (Input.GetKeyDown (KeyCode.F2))
			{
				MainInGameLogic.GetInstance ().CharacterDead ();
			}

			if (Input.GetKeyDown (KeyCode.F8))
			{
				OnScreenMessager.CloseStaticMessage ();
			}

			if (Input.GetKeyDown (KeyCode.F4))
			{
				OnScreenMessager.InfoMessage (GetNextString (), true);
			}
			return;
		}

        private void Update4()
        {


            // Keys F1 to F8 each exercise one OnScreenMessager call; F6 and F8 close the message
            // box and the static message.
            if (Input.GetKeyDown(KeyCode.F1))
            {
                OnScreenMessager.FromHudMesssage(GetNextString(), Color.red);
            }

            if (Input.GetKeyDown(KeyCode.F2))
            {
                OnScreenMessager.PopupMessage(GetNextString(), Defaults.OrangeColor);
            }

            if (Input.GetKeyDown(KeyCode.F3))
            {
                OnScreenMessager.DialogueMessage(GetNextString());

            }

            if (Input.GetKeyDown(KeyCode.F4))
            {
                OnScreenMessager.InfoMessage(GetNextString(), true);
            }

            if (Input.GetKeyDown(KeyCode.F5))
            {
                OnScreenMessager.InfoMessage(GetNextString(), false);
            }

            if (Input.GetKeyDown(KeyCode.F6))
            {
                OnScreenMessager.CloseMessageBox();
            }

            if (Input.GetKeyDown(KeyCode.F7))
            {
                OnScreenMessager.StaticMessage(GetNextString(), Defaults.GreenColor);
            }

            if (Input.GetKeyDown(KeyCode.F8))
            {
                OnScreenMessager.CloseStaticMessage();
            }
        }

	    /// <summary>
	    /// Sample lines that GetNextString cycles through.
	    /// </summary>
	    public string[] text = new string[]
	    {
	        "Гоп-стоп, мы подошли из-за угла.",
	        " Гоп-стоп, ты много на себя взяла.",
	        " Теперь расплачиваться поздно,",
	        "Посмотри на звёзды, посмотри на это небо",
	        "Взглядом, слышь, тверёзым,",
	        "Посмотри на это море - видишь это всё в последний раз.",
	        "Теперь расплачиваться поздно,",
	        "Посмотри на звёзды, посмотри на это небо",
	        "Взглядом, слышь, тверёзым,",
	        "Посмотри на это море - видишь это всё в последний раз.",
	        "Гоп-стоп, ты отказала в ласке мне.",
	        "Гоп-стоп, ты так любила звон монет,",
	        "Ты шубки беличьи носила, кожи крокодила,",
	        "Всё полковникам стелила, ноги на ночь мыла,",
	        "Мир блатной совсем забыла, и \"перо\" за это получай!",
	        "Ты шубки беличьи носила, кожи крокодила,",
	        "Всё полковникам стелила, ноги на ночь мыла,",
	        "Мир блатной совсем забыла, и \"перо\" за это получай!"
	    };

        string GetNextString()
	    {
            // Returns lines in order and wraps after the last: with 18 lines, the 19th call
            // returns the first line again.
            if (stringNum >= text.Length)
	        {
	            stringNum = 0;
	        }
            return text[stringNum++];
	    }
	    public float SEARCHRADIUS = 10;
	    public int Iterations = 1;
	    public bool IsSphere = true;
	    /// <summary>
	    /// Four-slot buffers for the non-allocating queries; hits beyond four are dropped.
	    /// </summary>
	    private Collider[] DebugColliders = new Collider[4];
	    private RaycastHit[] hits = new RaycastHit[4];

        void DebugRotateVect ()
        {
        }

        void SetAchievement()
        {
            // Replaces the achievements in the shared postBox GameData with three targets and sets
            // the completion bonus to 1500.
            GameData data = MainProcessLogic.instance.postBox.gameData;
            data.ClearAchievements();
            data.AddTargetAchievement(MainInGameLogic.WhatToDoAchievement.DoKills, 4f, "Убей врагов", 100, 10);
            data.AddTargetAchievement(MainInGameLogic.WhatToDoAchievement.KillFromHide, 1f, "Убей из укрытия", 200, 10);
            data.AddTargetAchievement(MainInGameLogic.WhatToDoAchievement.KillWithGun, 1f, "Убей пистолетом", 400, 10);
            data.bonusLevelComplete = 1500;
            
        }

        private void TurnMap(bool state)
        {
            // Finds the MapPanels child under the object named "Main" and toggles it.
            GameObject mapPanels = Extensions.SearchHierarchyForChild(GameObject.Find("Main").transform, "MapPanels", true).gameObject;
            mapPanels.SetActive(state);
        }

	    private void TestPhysx()
	    {
	        Ray ray = new Ray(transform.position, Vector3.down);
            // Runs one sphere overlap or one downward raycast Iterations times and discards the
            // results.
            for (int i = 0; i < Iterations; i++)
	        {
	            if (IsSphere)
	            {
	                Physics.OverlapSphereNonAlloc(transform.position, SEARCHRADIUS, DebugColliders);
	            }
	            else
	            {
	                Physics.RaycastNonAlloc(ray, hits);
	            }
	        }
	    }

	    public void CheckAction(EventTrigger.ActivationData _data)
	    {
            // Logs the name of the object carried in the trigger's activation data.
            Debug.Log(_data.adObject.name);
	    }

	    private void CheckData()
	    {
        }
	}
