using UnityEngine;

/// <summary>
/// Plays sound effects from Resources/Sfx by name.
/// </summary>
public class Sfx {

	public static void PlaySoundEffect (string sfxName) {
		AudioSource.PlayClipAtPoint(Resources.Load("Sfx/" + sfxName) as AudioClip, Vector3.zero);
	}
}
