using UnityEngine;

/// <summary>
/// Holds the game's music clips. Its object and AudioSource live across level loads, so the track
/// chosen in the menu keeps playing in the Game scene.
/// </summary>
public class GameMusicController : MonoBehaviour {

	public AudioClip battleMusic1;
	public AudioClip battleMusic2;
	public AudioClip battleMusic3;
	public AudioClip mainManu;

	void Awake () {
		DontDestroyOnLoad(gameObject);
	}
}
