using UnityEngine;

/// <summary>
/// A location's bonuses; a sky location has no sky or floor to collide with.
/// </summary>
public class LocationLogic : MonoBehaviour {

	public int currencyBonus;
	public float expBonus = 1f;
	public bool skyLocation;
}
