/*
 * Removes this component as soon as it awakes, so nothing else here runs.
 */
using UnityEngine;

public class IPhoneXScaleHelper : MonoBehaviour
{
    public UnityEngine.UI.CanvasScaler UICanvas;

    void Awake()
    {
        Destroy(this);
    }
}
