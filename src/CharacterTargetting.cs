/*
 * Keeps a list of opposing characters for this object, ordered nearest first. Start picks the side
 * from the Player tag and gathers opposing objects by tag, and a non-player also adds itself to
 * each player's list, so players learn of enemies that start later. Each frame Update removes a
 * null entry or re-sorts the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterTargetting : MonoBehaviour {

	public List<Transform> targets;

	private Transform thisTransform;
	private bool isPlayer;
	void Start () {
        if (gameObject.tag == "Player")
        {
            isPlayer = true;
        }
        else
        {
            isPlayer = false;
        }
        thisTransform = transform;
		targets = new List<Transform> ();
        AddAllEnemies();
	}
	
	// Update is called once per frame
	void Update () {

        // Only one null entry is removed per frame, and sorting waits until none remain, since the
        // comparer reads each entry's position.
        if (targets.Contains(null)) {
            targets.Remove(null);
        }
        else if(!GetComponent<CharacterActions>().dead && !GetComponent<CharacterActions>().blocking){
            SortTargetsByDistance();
        }
	}

    void AddAllEnemies()
    {
        GameObject[] go;
        if (isPlayer)
        {
            go = GameObject.FindGameObjectsWithTag("Enemy");
        }
        else
        {
            go = GameObject.FindGameObjectsWithTag("Player");
            foreach (GameObject player in go)
            {
                player.GetComponent<CharacterTargetting>().AddTarget(transform);
            }
        }
        if (go != null)
            foreach (GameObject go2 in go)
                AddTarget(go2.transform);

    }
    public void AddTarget(Transform enemy)
    {
        // A player that starts first has found the enemy already when the enemy adds itself.
        if (!targets.Contains(enemy))
            targets.Add(enemy);
    }

    public void RemoveTarget(Transform enemy)
    {
        targets.Remove(enemy);
    }

    public void SortTargetsByDistance()
	{
		// Sorts by ascending distance, so index 0 is the closest; targets at 5 and 2 units end up
		// in the order 2, 5.
		targets.Sort(delegate(Transform t1, Transform t2) {
            return (Vector3.Distance(t1.position, thisTransform.position)).CompareTo(
            (Vector3.Distance(t2.position, thisTransform.position)));
		});
	}

}
