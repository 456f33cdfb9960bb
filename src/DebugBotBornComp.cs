/*
 * Reports its bot's death to AddBotDebugPanel once, on whichever of disable or destroy comes
 * first; the flag blocks the second report.
 */
using UnityEngine;


	public class DebugBotBornComp : MonoBehaviour
	{
		bool disabled = false;

		public void Start()
		{
		}

		private void OnDisable()
		{
			if (disabled)
				return;
			AddBotDebugPanel.OneBotDead(GetComponent<CharacterMain>());
			disabled = true;
		}

		private void OnDestroy()
		{
			if (disabled)
				return;
			AddBotDebugPanel.OneBotDead(GetComponent<CharacterMain>());
			disabled = true;
		}
	}
