/*
 * Coroutine that clears the old branches, then places one random branch per frame, starting at y
 * -15 with each 2.5 to 5.5 below the last. It stops once the newest branch lies below
 * -MenuUI.maxFallDistance; with the default of 50, that is when one drops under -50.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class objSpawn : MonoBehaviour
{
    public List<GameObject> branchList;
    public GameObject[] branches;
    public int spawnCount;
    public IEnumerator spawnBranches()
    {
        spawnCount = 0;
        // The last round's branches go, so that spawnCount-1 is always the newest branch.
        for (int i = 0; i < branchList.Count; i++)
        {
            Destroy(branchList[i]);
        }
        branchList.Clear();

        branchList.Add(Instantiate(branches[Random.Range(0,branches.Length)],new Vector2(0f, -15f),Quaternion.identity));
        spawnCount++;
        while (branchList[branchList.Count-1].transform.position.y>=-MenuUI.maxFallDistance)
        {
            branchList.Add(Instantiate(branches[Random.Range(0, branches.Length)], new Vector2(0f, branchList[spawnCount-1].transform.position.y - Random.Range(2.5f, 5.5f)), Quaternion.identity));
            spawnCount++;
            yield return null;
        }
    }
}
