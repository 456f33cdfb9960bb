/*
 * Plays a looping background clip on the attached AudioSource, and every frame sets its volume
 * from the music flag and volume level in the shared game data, which is fetched lazily from
 * MainProcessLogic.
 */
using UnityEngine;

public class AmbientMusicSource : MonoBehaviour {

    public AudioClip firstClip;

    AudioSource source;

    private GameData _gameData;

    private GameData gameData {
        get {
            if (_gameData == null) {
                _gameData = MainProcessLogic.instance.postBox.gameData;
            }

            return _gameData;
        }
    }

    private void OnEnable() {
        // Cached here because OnEnable runs before Start, so StartPlay called from Start finds the
        // source ready.
        source = GetComponent<AudioSource>();
    }

    void Start() {
        if (firstClip != null) {
            StartPlay(firstClip);
        }
    }

    private void Update() {
        if (gameData == null) {
            return;
        }

        if (!gameData.getMusicState()) {
            source.volume = 0;
        } else {
            source.volume = gameData.getVolumeData();
        }
    }

    public void StartPlay(AudioClip _clip) {
        source.Stop();
        source.clip = _clip;
        source.loop = true;
        source.Play();
    }

    public void StopPlay() {
        AudioSource aSource = GetComponent<AudioSource>();
        aSource.Stop();
    }
}
