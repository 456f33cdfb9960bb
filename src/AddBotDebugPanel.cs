/*
 * Debug panel that spawns extra bots at two spawn points and keeps on-screen counts of living foe
 * and friendly bots. The first instance to wake becomes a static singleton. The static OneBotBorn
 * and OneBotDead, called from bot components such as DebugBotBornComp, adjust the counters through
 * that instance and redraw both labels, and they do nothing while no panel exists.
 */
using UnityEngine;
using UnityEngine.UI;


	public class AddBotDebugPanel : MonoBehaviour
	{
		public GameObject friendPrefab;
		public GameObject enemyPrefab;
		public SpawnPointScript friendlyBornZone;
		public SpawnPointScript enemyBornZOne;
		public Text enemyCountTxt;
		public Text friendlyCountTxt;
		public int enemycount;
		public int friendlyCount;
		/// <summary>
		/// Set only by the first Awake; a later panel never replaces it.
		/// </summary>
		private static AddBotDebugPanel instance = null;

		void Start ()
		{
		}

		private void Awake ()
		{
			if (instance == null)
			{
				instance = this;
			}
		}

		void Update ()
		{
		}

		public void PlusOneEnemy ()
		{
			// Raises the kill target by one before spawning, so the new enemy counts toward what
			// must be killed.
			EventManager.Instance.NpcBodyCounter.IncrementNeedToKillBodyCount (1);
			enemyBornZOne.BornMob (enemyPrefab);
		}

		public void PlusOneAlly ()
		{
			friendlyBornZone.BornMob (friendPrefab);
		}

		private void DisplayAll ()
		{
			enemyCountTxt.text = enemycount + " foes";
			friendlyCountTxt.text = friendlyCount + " allies";
		}

		public static void OneBotBorn (CharacterMain myChar)
		{
			if (instance == null)
			{
				return;
			}
			// Player characters never change either counter.
			if (myChar.myType == CharacterType.PlayerCharacter)
			{
				return;
			}
			if (myChar.GetMyFraction () == Fraction.Foe)
			{
				instance.enemycount++;
			}
			if (myChar.GetMyFraction () == Fraction.Friendly)
			{
				instance.friendlyCount++;
			}
			instance.DisplayAll ();
		}

		public static void OneBotDead (CharacterMain myChar)
		{
			if (instance == null)
			{
				return;
			}
			if (myChar.myType == CharacterType.PlayerCharacter)
			{
				return;
			}
			if (myChar.GetMyFraction () == Fraction.Foe)
			{
				instance.enemycount--;
			}
			if (myChar.GetMyFraction () == Fraction.Friendly)
			{
				instance.friendlyCount--;
			}
			instance.DisplayAll ();
		}
	}
