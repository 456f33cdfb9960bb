using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places up to 6 allies at this object's child transforms, each following the player.
/// </summary>
public class AllySpawner : MonoBehaviour
//============================ 
	{
	// spawned ally
	private GameObject[] allies;
	public GameObject[] alliesPrefabs;
	private Vector3[] bornPosition;
	#region class life circle methods

	void Start()       //= when start tried first, works
		{
		// удалим отладочные компоненты скрипта
		DestroyDebugComponents();
		StartCoroutine(InitProcess());
		}

	void DebugMethode()
		{
		}

	void Update()             //= when start tried first, works
		{

		}
	#endregion

	//============================ 
	#region coroutines
	/// <summary>
	/// Initialization its a process includes all needed conditions
	/// </summary>
	/// <returns></returns>
	IEnumerator InitProcess()
	{
		// Uses real time, so the wait also finishes while timeScale is 0.
		while (!MainProcessLogic.instance.IsGameProcessReady())
			{ yield return new WaitForSecondsRealtime(0.1f); }

		while (MainProcessLogic.GetPlayer() == null)
			{ yield return new WaitForSecondsRealtime(0.1f); }
		Initialization();
	}

	#endregion


	//============================ 
	/// <summary>
	/// Looks for all spawnPoints. Spawn allies
	/// </summary>
	private void Initialization()
		{
		DebugMethode();

			int spawnPointsCount = this.transform.childCount;
			GameObject player = MainProcessLogic.GetPlayer();

			// One born position per child, read after DestroyDebugComponents has queued its
			// removals.
			bornPosition = new Vector3[spawnPointsCount];

			for (int i = 0; i < spawnPointsCount; i++)
				{
				Transform ChildTransform = this.transform.GetChild(i);		// хз нужен ли
				bornPosition[i] = ChildTransform.transform.position;						// на старте возвращает 0, так как еще не проинициализировался в координатах(как верменно решение выдавать точку привязки тригера, далее апгрейд)
				}

			// Clamped to 0..6 whatever the saved gang size.
			int allysCount = Mathf.Clamp(MainInGameLogic.GetInstance().cachedGameData.gangSelected, 0, 6);
			allies = new GameObject[allysCount];

			for (int alicount = 0; alicount < allysCount; alicount++)
				{
				if (alliesPrefabs.Length < 1)
					{ Debug.LogError("Ally prefabs is Not Set"); return; }

				// Extra allies reuse the last prefab. Example: with 3 prefabs, ally 4 (index 3)
				// gets prefab index 2.
				int i = (alicount >= alliesPrefabs.Length)? alliesPrefabs.Length -1:alicount;

				// Needs at least as many child spawn points as allies.
				allies[alicount] = GameObject.Instantiate(alliesPrefabs[i], bornPosition[alicount], Quaternion.identity);

				allies[alicount].GetComponent<MobAI>().globalDefendOrFollowTarget = player.transform;
				// On death, gangSelected drops by one and gangAmmount drops by one, floored at 0.
				allies[alicount].GetComponent<RootCharacterController>().OnDie += (() =>
				{
					MainInGameLogic.GetInstance().cachedGameData.gangSelected--;
					MainInGameLogic.GetInstance().cachedGameData.gangAmmount =
						(MainInGameLogic.GetInstance().cachedGameData.gangAmmount - 1 < 0) ? 0 : MainInGameLogic.GetInstance().cachedGameData.gangAmmount - 1;

					Debug.Log(String.Format("Ally dead {0} are left", MainInGameLogic.GetInstance().cachedGameData.gangSelected), true);
				});
				}
		}

	/// <summary>
	/// Destroy all debug components
	/// </summary>
	private void DestroyDebugComponents()
	{
		int spawnPointsCount = this.transform.childCount;
		// Strips the first child and the mesh components from each spawn point. Destroy takes
		// effect at the end of the frame.
		for (int spawnEnum = 0; spawnEnum < spawnPointsCount; spawnEnum++)
			{
				Transform spawnPoint = this.transform.GetChild(spawnEnum);

				// redundant  but just in case
				if (spawnPoint.childCount != 0 && spawnPoint.GetChild(0) != null) { Destroy(spawnPoint.GetChild(0).gameObject); }
				if (spawnPoint.GetComponent<MeshRenderer>() != null) { Destroy(spawnPoint.GetComponent<MeshRenderer>()); }
				if (spawnPoint.GetComponent<MeshFilter>() != null) { Destroy(spawnPoint.GetComponent<MeshFilter>()); }
			}
		}

	/// <summary>
	/// Returns count of alive allies
	/// </summary>
	/// <returns></returns>
	public int ReturnAliveGangCount()
		{
		int count = allies.Length;

		int aliveCount = 0;
		for (int i = 0; i < count; i++)
			{
			// Destroyed allies compare equal to null in Unity, so they are not counted.
			if (allies[i]!=null)
				{ aliveCount++; continue; }
			}

		return aliveCount;
		}

	}
