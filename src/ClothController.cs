/*
 * Turns the Cloth simulation off while the game is nearly paused and back on otherwise.
 */
using UnityEngine;

[RequireComponent (typeof (Cloth))]
public class ClothController : MonoBehaviour
{
    private Cloth _cloth;

    // Use this for initialization
    private void Start ()
    {
        _cloth = gameObject.transform.GetComponent<Cloth>();
    }
    
    // Update is called once per frame
    private void Update ()
    {
		// Any time scale below 0.1, such as 0 while paused, disables the cloth. The enabled checks
		// keep it from being set every frame.
		if (Time.timeScale < 0.1f)
        {
            if (_cloth.enabled)
            {
                _cloth.enabled = false;            
            }
        }
        else
        {
            if (!_cloth.enabled)
            {
                _cloth.enabled = true;
            }
        }
	}
}
