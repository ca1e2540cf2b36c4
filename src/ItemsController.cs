using UnityEngine;
using Telrolin.ArcadeMachine;
using Telrolin.Game.Utils;

/// <summary>
/// Empty placeholder component.
/// </summary>
public class ItemsController : MonoBehaviour
{
    void Start ()
    {
    }
    
    // Update is called once per frame
    private void Update()
    {
    }
}
