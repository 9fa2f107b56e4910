/*
 * Holds a coroutine that logs the numbers 0 to 7, one second apart. Start and Update are empty and
 * do not start it, so it runs only when passed to StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public class courutineTesting : MonoBehaviour {

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
    }

    IEnumerator Counting()
    {
        Debug.Log("0");
        // WaitForSeconds uses scaled time, so each gap stretches or shrinks with Time.timeScale.
        yield return new WaitForSeconds(1);
        Debug.Log("1");
        yield return new WaitForSeconds(1);
        Debug.Log("2");
        yield return new WaitForSeconds(1);
        Debug.Log("3");
        yield return new WaitForSeconds(1);
        Debug.Log("4");
        yield return new WaitForSeconds(1);
        Debug.Log("5");
        yield return new WaitForSeconds(1);
        Debug.Log("6");
        yield return new WaitForSeconds(1);
        Debug.Log("7");
    }

}
