using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

/// <summary>
/// Same wave flow as ScenarioManager, but bots are named by a string and loaded from
/// Prefabs/Character/.
/// </summary>
public class ScenarioManagerSaved : MonoBehaviour {

	private static int scenarioManagerOnSceneCounter = 0; // для того, чтобы каждый раз генерить уникальное waveID
	private int managerNumber;

	//event происходящий когда закончились все волны
	[Tooltip( "дергается событие при убийстве всех мобов из волны" )]
	public ScenarioEvent endWavesEvent;

	// волны к спавну
	[SerializeField]
	public List<Wave> Waves;

	private int _currentWave;
	public int currentWaveNum {
		get {
			return _currentWave;
		}
		set {
			_currentWave = value;
			// Example: counter 1 and wave 3 give waveID 1003. At 1000 waves or more the IDs
			// collide with the next manager.
			waveID = managerNumber * 1000 + value; // единовременно может быть только 1000 волн
		}
	}

	/// <summary>
	/// Id текущей волны
	/// </summary>
	public int waveID;

	private bool isWaveContinues;

	// сколько заспавнилось ботов
	private int botsSpawned;
	// сколько мертвых ботов
	private int botsDead;


	// событие по которому запускается осн. логика ScenarioManager-a
	private NewWaveEventTrigger eventTrigger;
	public bool isNeedToPostToScreen = true;
	public bool countMobsForEndOfGame = true;

	private static int debCounter;

	// Use this for initialization
	private void Start() {
		// This runs before the manager takes its number, so the first waveID is the bare wave number.
		currentWaveNum = 0;
		eventTrigger = GetComponent<NewWaveEventTrigger>();

		managerNumber = ++scenarioManagerOnSceneCounter;

		isWaveContinues = false;

		StartCoroutine( EventsProcessing() );
	}

	private IEnumerator EventsProcessing() {
		while( true ) {
			yield return new WaitForSeconds( 0.1f );

			// Without a trigger component the waves start right away.
			if( eventTrigger == null ) {
				break;
			}

			if( ( eventTrigger != null ) && eventTrigger.IsEventActivated )
				break;
		}

		//wait until EventManager count boths in scene
		while( EventManager.Instance == null || !EventManager.Instance.isEventManagerCountedBots ) { // spawn bots faster then in start()
			yield return new WaitForSeconds( 0.1f );
		}

		while( true ) // цикл по волнам
		{
			if( currentWaveNum < Waves.Count ) {
				Debug.Log( this.name + " starting" );
				// получим инфу про текущую волну и накинем номер волны, куда передадим день всем кого родим в этой волне
				Wave currentWave = Waves[currentWaveNum];

				// Bumped before spawning, so the end check below compares the count of waves
				// started.
				currentWaveNum++;
				// обновим переменные отвечающие за волну
				isWaveContinues = true;
				botsSpawned = 0;
				botsDead = 0;

				currentWave.onStartWaveAction.Invoke( this );

				while( isWaveContinues ) {
					// если не все запанились - спавним
					if( botsSpawned < currentWave.botsCount ) {

						// The pause precedes every spawn attempt, including ones where no point is
						// found.
						yield return new WaitForSeconds( currentWave.pauseBeforeStartWave ); // пауза перед спавном билдинга

						// выбираем точку спавна
						var SelectedSpawnPointScript = GetSpawnPoint( currentWave );

						// A null point leaves botsSpawned unchanged, so the attempt repeats next
						// pass.
						if( SelectedSpawnPointScript != null ) // если взяли точку Бибона, иначе пропускаем спавн
						{

							// BotsType is a prefab name. Example: "Grunt" gives
							// "Prefabs/Character/Grunt".
							string resourcepath = "Prefabs/Character/" + currentWave.BotsType;

							CharacterMain newClone = SelectedSpawnPointScript.BornMob( resourcepath ); // рожаем
							if( newClone != null ) {
								botsSpawned++; // заспавнили
								newClone.myWaveName = currentWave.ToString(); // отдаем послед поля 
								newClone.OnDieCharacterEvent += ( characterMain ) => {
									Debug.Log( "fromNW botDead " + ( ++debCounter ) );
									botsDead++;

									if( botsDead >= currentWave.botsCount ) // если все мертвы - конец волны
									{
										isWaveContinues = false;
									}
								};
								// When false, each spawned bot raises the kill target by one. When
								// true, the total comes from GetBotsCount up front.
								if( !countMobsForEndOfGame ) {
									var bodyCounter = EventManager.Instance.NpcBodyCounter; // вычитаем при смерти только заспавнившихся
									bodyCounter.IncrementNeedToKillBodyCount( 1 );
								}
							}
						}
					}
					yield return new WaitForSeconds( currentWave.delayBetweenSpawns ); // высчитываем время между спавном мобов из 1 Wave
				}

				// Equality after the increment means the last wave just ended.
				if( currentWaveNum < Waves.Count ) {
					yield return new WaitForSeconds( currentWave.pauseAfterWave );         // начинаем следующую волну
				} else {
					endWavesEvent.Invoke( this ); // если волны кончились - дергаем event конца игры
				}
			}

			// Keeps polling once a second, so waves added later still run and endWavesEvent can
			// fire again.
			yield return new WaitForSeconds( 1 );
		}



	}

	// возвращает точку спавна по правилу SpawnPointsInOrder, для волны _wave
	private SpawnPointScript GetSpawnPoint( Wave _wave ) {
		// Random mode tries 4 picks, which may repeat, and returns null if all are in view.
		// Ordered mode ignores view and advances the counter every call.
		var playerC = MainController.instance.GetPlayerController();

		List<GameObject> currentSpawnPoint = _wave.spawnPoints;

		if( _wave.SpawnPointsInOrder == false ) // рандом - 4 попытки
		{
			for( int i = 0; i < 4; ++i ) // 4 - количество попыток
			{
				int NewSpawnPointID = Random.Range( 0, _wave.spawnPoints.Count );
				SpawnPointScript SelectedSpawnPointScript = ( currentSpawnPoint[NewSpawnPointID] ).GetComponent<SpawnPointScript>(); // новая точка спавна

				if( SelectedSpawnPointScript.IsThisPointInFov( playerC ) == false ) // если не в поле зрения
				{ return SelectedSpawnPointScript;     // вернем его
				}

			}
			// если не нашлось нужного скрипта - вернем null
		} else                   // по порядку выдадим
		{
			// берем спавн скрипт
			SpawnPointScript SelectedSpawnPointScript = ( currentSpawnPoint[_wave.spawnPointCounter] ).GetComponent<SpawnPointScript>();
			// накидываем счетчик, чтобы взять следующую точку  для спавна
			_wave.spawnPointCounter = ( _wave.spawnPointCounter + 1 ) % currentSpawnPoint.Count;
			// отправляем скрипт дальше
			return SelectedSpawnPointScript;
		}
		return null;
	}

	#region для тригерра

	/// <summary>
	/// Add Wave to queue. Call from events
	/// </summary>
	/// <param name="_wave"></param>
	public void AddWave( Wave _wave ) {
		Waves.Add( _wave );
	}

	/// <summary>
	/// Add Wave to queue. Call from events
	/// </summary>
	/// <param name="_data"></param>
	public void AddWave( object _data ) {
		// Expects EventTrigger.ActivationData carrying a Wave in Data.
		var data = _data as EventTrigger.ActivationData;
		AddWave( data.Data as Wave );
	}
	#endregion

	/// <summary>
	/// считает общее кол-во ботов определенного фона, чтобы считать цель квеста
	/// </summary>
	/// <param name="_fraction"></param>
	/// <returns></returns>
	public int GetBotsCount( Fraction _fraction ) {
		var res = 0;
		// When false, it returns 0 because bots are counted as they spawn.
		if( countMobsForEndOfGame ) {
			foreach( var wave in Waves ) {
				res += wave.GetBotsCount( _fraction );
			}
		}

		return res;
	}

	[Serializable]
	public class Wave {
		[HideInInspector]
		public int spawnPointCounter;
		public bool SpawnPointsInOrder;
		public ScenarioEvent onStartWaveAction;
		public List<GameObject> spawnPoints;
		public string BotsType;
		public float pauseBeforeStartWave;
		public float pauseAfterWave;
		public float delayBetweenSpawns;
		public int botsCount;

		public int GetBotsCount( Fraction _fraction ) {
			try {
				// Loads the prefab by the same path used for spawning. Any failure logs, pauses
				// the editor and returns 0.
				if( ( ResourceManager.instance.GetResourceItemAsObject( "Prefabs/Character/" + BotsType ) as GameObject ).GetComponent<CharacterMain>().myFraction == _fraction ) {
					return botsCount;
				}
			} catch( Exception ) {
				Debug.LogError( "SOmethings wrong with get NPC count in wave ", true );
				return 0;
			}
			return 0;
		}
	}

	[Serializable]
	public class ScenarioEvent : UnityEvent<UnityEngine.Object> {
	}
}
