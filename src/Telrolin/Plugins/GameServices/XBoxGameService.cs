using UnityEngine;

namespace Telrolin.Plugins.GameServices
{
    /// <summary>
    /// Empty MonoBehaviour; Start and Update do nothing.
    /// </summary>
    public class XBoxGameService : MonoBehaviour
    {
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
