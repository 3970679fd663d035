using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's hub: CharacterStats reads these elements and fills them.
/// </summary>
public class PlayerHubController : MonoBehaviour {

	public Image ScreenHP;
	public Image ScreenEN;
	public Text ScreenHP_Percentage;
	public Image ScreenExp;

	public Text textPowerLevel;
	public Text textExp;
	public Text textTransformationName;

	public GameObject enemyHub;
	public Image enemyHP;
	public Text enemyHP_Percentage;
	public Image enemyEN;
	public Text enemyPL;
	public Text enemyTransformationName;

	public GameObject highscore;
}
