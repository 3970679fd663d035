using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Texts shown for a moment: on the screen, or rising from a point in the world.
/// </summary>
public class BattleText : MonoBehaviour {

	float lifeTime = 1.5f; // seconds before the text goes
	float riseSpeed; // screen texts stay in place

	public static void TriggerScreenText (string text, int fontSize) {
		ShowText(text, fontSize, Vector3.zero, 0f);
	}

	public static void TriggerFloatText (string text, Vector3 position) {
		ShowText(text, 24, position, 1f);
	}

	static void ShowText (string text, int fontSize, Vector3 position, float riseSpeed) {
		GameObject textObject = new GameObject("BattleText");
		textObject.transform.position = position;
		Text label = textObject.AddComponent<Text>();
		label.text = text;
		label.fontSize = fontSize;
		textObject.AddComponent<BattleText>().riseSpeed = riseSpeed;
	}

	void Update () {
		transform.position += Vector3.up * riseSpeed * Time.deltaTime;
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0f) {
			Destroy(gameObject);
		}
	}
}
