using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs the waves in list order, one at a time. It starts once the NewWaveEventTrigger fires (or at
/// once if there is none) and EventManager has counted the bots. After the last wave it fires
/// endWavesEvent.
/// </summary>
public class ScenarioManager : MonoBehaviour {

	private static int scenarioManagerOnSceneCounter = 0; // для того, чтобы каждый раз генерить уникальное waveID
	private int managerNumber;

	//this event happens only when ALL waves is done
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
			// Example: counter 2 and wave 5 give waveID 2005. A wave number of 1000 or more would
			// overlap the next manager's IDs.
			waveID = managerNumber * 1000 + value; // единовременно может быть только 1000 волн
		}
	}

	/// <summary>
	/// Id текущей волны
	/// </summary>
	public int waveID;
	public CountCondition countMobsForEndOfGame;

	private bool isWaveContinues;

	// сколько заспавнилось ботов
	private int botsSpawned;
	// сколько мертвых ботов
	private int botsDead;


	// событие по которому запускается осн. логика ScenarioManager-a
	private NewWaveEventTrigger eventTrigger;
	public bool isNeedToPostToScreen = true;

	private static int debCounter;

	// Use this for initialization
	private void Start() {
		// This runs before the manager takes its number below, so the initial waveID is the bare
		// wave number.
		currentWaveNum = 0;
		eventTrigger = GetComponent<NewWaveEventTrigger>();

		managerNumber = ++scenarioManagerOnSceneCounter;

		isWaveContinues = false;

		StartCoroutine( EventsProcessing() );
	}

	private System.Collections.IEnumerator EventsProcessing() {
		while( true ) {
			yield return new WaitForSeconds( 0.1f );

			// Without a trigger component the waves start as soon as EventManager is ready.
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

				// Incremented before spawning, so during a wave this holds the count of waves
				// started. The end check below relies on that.
				currentWaveNum++;
				// обновим переменные отвечающие за волну
				isWaveContinues = true;
				botsSpawned = 0;
				botsDead = 0;

				currentWave.onStartWaveAction.Invoke( this );

				while( isWaveContinues ) {
					// если не все запанились - спавним
					if( botsSpawned < currentWave.botsCount ) {

						// This pause comes before every spawn attempt, not once per wave. It
						// applies even when no point is found.
						yield return new WaitForSeconds( currentWave.pauseBeforeStartWave ); // пауза перед спавном билдинга

						// выбираем точку спавна
						var SelectedSpawnPointScript = GetSpawnPoint( currentWave );

						// A null point skips this attempt and leaves botsSpawned unchanged, so the
						// loop retries on the next pass.
						if( SelectedSpawnPointScript != null ) // если взяли точку Бибона, иначе пропускаем спавн
						{

							CharacterMain newClone = SelectedSpawnPointScript.BornMob( currentWave.BotsType ); // рожаем
							if( newClone != null ) {
								botsSpawned++; // заспавнили
								newClone.myWaveName = currentWave.ToString(); // отдаем послед поля 
								// The handler compares against the botsCount of the wave this bot
								// was born in.
								newClone.OnDieCharacterEvent += ( characterMain ) => {
									Debug.Log( "fromNW botDead " + ( ++debCounter ) );
									botsDead++;

									if( botsDead >= currentWave.botsCount ) // если все мертвы - конец волны
									{
										isWaveContinues = false;
									}
								};
								// In WhenBorned mode the kill target grows by one per spawned bot.
								// In Always mode it is counted up front through GetBotsCount.
								if( countMobsForEndOfGame == CountCondition.WhenBorned ) {
									var bodyCounter = EventManager.Instance.NpcBodyCounter; // вычитаем при смерти только заспавнившихся
									bodyCounter.IncrementNeedToKillBodyCount( 1 );
								}

								if( currentWave.followTargetOnBorn != null ) {
									MobAI mAI = newClone.GetComponent<MobAI>();
									if( mAI != null ) {
										mAI.globalDefendOrFollowTarget = currentWave.followTargetOnBorn;
									}
								}
							}
						}
					}
					yield return new WaitForSeconds( currentWave.delayBetweenSpawns ); // высчитываем время между спавном мобов из 1 Wave
				}

				// After the increment, equality means this was the last wave, so the event fires
				// instead of the pause.
				if( currentWaveNum < Waves.Count ) {
					yield return new WaitForSeconds( currentWave.pauseAfterWave );         // начинаем следующую волну
				} else {
					endWavesEvent.Invoke( this ); // если волны кончились - дергаем event конца игры
				}
			}

			// The loop keeps polling once a second. Waves added later through AddWave still run,
			// and endWavesEvent fires again after them.
			yield return new WaitForSeconds( 1 );
		}



	}

	// возвращает точку спавна по правилу SpawnPointsInOrder, для волны _wave
	private SpawnPointScript GetSpawnPoint( Wave _wave ) {
		// Random mode makes up to 4 picks, repeats allowed, and returns the first point outside
		// the player's view, or null. In-order mode ignores the view and advances the wave's
		// counter on every call.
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
		// Expects EventTrigger.ActivationData whose Data is a Wave.
		var data = _data as EventTrigger.ActivationData;
		AddWave( data.Data as Wave );
	}
	#endregion

	public int GetBotsCount( Fraction _fraction ) { // считает общее кол-во ботов определенного фона, чтобы считать цель квеста 
		var res = 0;
		// Only Always mode reports a total. Other modes return 0.
		if( countMobsForEndOfGame == CountCondition.Always ) {
			foreach( var wave in Waves ) {
				res += wave.GetBotsCount( _fraction );
			}
		}

		return res;
	}

	[System.Serializable]
	public class Wave {
		/// <summary>
		/// Runtime cursor for in-order spawn points. It lives on the Wave, so it carries over
		/// between calls.
		/// </summary>
		[HideInInspector]
		public int spawnPointCounter;
		public bool SpawnPointsInOrder;
		public ScenarioEvent onStartWaveAction;
		public List<GameObject> spawnPoints;
		public GameObject BotsType;
		public float pauseBeforeStartWave;
		public float pauseAfterWave;
		public float delayBetweenSpawns;
		public int botsCount;
		public Transform followTargetOnBorn;

		public int GetBotsCount( Fraction _fraction ) {
			try {
				// Any exception, such as a missing BotsType or CharacterMain, logs and yields 0.
				// This LogError also pauses the editor.
				if( BotsType.GetComponent<CharacterMain>().myFraction == _fraction ) {
					return botsCount;
				}
			} catch( System.Exception ) {
				Debug.LogError( "SOmethings wrong with get NPC count in wave ", true );
				return 0;
			}
			return 0;
		}
	}

	[System.Serializable]
	public class ScenarioEvent : UnityEvent<UnityEngine.Object> {
	}

	public enum CountCondition {
		Always = 0,
		WhenBorned = 1,
		Never = 2
	}
}
