/*
 * Map marker that follows one NPC and removes itself when that NPC dies. SetupMe binds the NPC and
 * subscribes to its OnDie event. Each frame, while the map is hidden and the NPC is farther than
 * maxDistance from the player, the marker is clamped onto a circle of that radius around the
 * player, facing the NPC. Otherwise it sits just below the NPC with the NPC's rotation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


	public class EnemyNPCMapMarker : MonoBehaviour
	{
		private GameObject MyNPC;
		private GameObject MainHero;
		private Transform child;

		public float maxDistance = 14f;

	    void Start()
	    {
	        
        }

        public void SetupMe(GameObject npc)
		{
			MyNPC = npc;
			npc.GetComponent<RootCharacterController>().OnDie +=
				   (OnPersDie);
		}

		void Update ()
		{
			// The player is looked up lazily; a failed lookup is swallowed and tried again next
			// frame.
			if (MainHero == null)
			{
				try
				{
					MainHero = MainProcessLogic.GetPlayer(false);
				}
				catch { return; }
			}
			else
			{
				try
				{
					float dist = (MainHero.transform.position - MyNPC.transform.position).magnitude;
					if (dist > maxDistance && IngameMap.mapstate == IngameMap.MapState.Hidden)
					{
						var newvect = (MyNPC.transform.position - MainHero.transform.position).normalized;
						// Example: an NPC 20 units east of the player with maxDistance 14 puts the
						// marker 14 units east and 0.3 units down.
						gameObject.transform.position = MainHero.transform.position + newvect * maxDistance + Vector3.down * 0.3f;
						gameObject.transform.rotation = Quaternion.LookRotation (newvect) * Quaternion.Euler (90, 0, 0);
					}
					else
					{
						gameObject.transform.position = MyNPC.transform.position + Vector3.down * 0.3f;
						gameObject.transform.rotation = MyNPC.transform.rotation * Quaternion.Euler (90, 0, 0);
					}
				}
				catch
				{
				}
			}

		}

		private void OnPersDie ()
		{
			// Unsubscribes before destroying, so the NPC's event no longer points at this marker.
			MyNPC.GetComponent<RootCharacterController> ().OnDie -=
			   (OnPersDie);
			Destroy (gameObject);
		}
	}
