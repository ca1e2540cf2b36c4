using UnityEngine;
using System.Collections;

/// <summary>
/// Waits t seconds, then turns target on and tar2 off; the flag argument is never read.
/// </summary>
public class activateAfter : MonoBehaviour {

    public GameObject target;
    public GameObject tar2;
    public float t = 0.1f;

    public void startAfter(bool flag)
    {
        StartCoroutine(setStatus(flag));
    }

    IEnumerator setStatus(bool flag)
    {
        yield return new WaitForSeconds(t);

        target.SetActive(true);
        tar2.SetActive(false);
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
