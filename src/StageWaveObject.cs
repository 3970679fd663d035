using UnityEngine;

/// <summary>
/// A stage's waves, each with its enemy prefab, count and level.
/// </summary>
public class StageWaveObject : MonoBehaviour {

	[System.Serializable]
	public class Wave {
		public GameObject enemy;
		public int count;
		public int level;
	}

	public Wave[] waves;
	public bool endOfTier; // the last stage of its tier

	int currentWave;
	int defeated; // enemies of the current wave defeated so far

	public int CurrentWave () {
		return currentWave;
	}

	// The last wave's index, as StageController compares it with CurrentWave.
	public int WaveCount () {
		return waves.Length - 1;
	}

	public int NumberOfEnemiesToSpawn () {
		return waves[currentWave].count - defeated;
	}

	public void DefeatEnemy () {
		defeated++;
	}

	// Stepping past the last wave completes the stage.
	public void IncrementCurrentWave () {
		currentWave++;
		defeated = 0;
	}

	public GameObject Enemy () {
		return waves[currentWave].enemy;
	}

	public int EnemyLevel () {
		return waves[currentWave].level;
	}
}
