/*
 * Relays two parameterless calls to UnityEvents, so listeners set in the Inspector run when
 * PanelShowDone or PanelHideDone is called.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Telrolin.ArcadeMachine.UI
{
    public class PanelAnimEventHandler : MonoBehaviour
    {
        public UnityEvent OnPanelShow;
        public UnityEvent OnPanelHide;

        public void PanelShowDone()
        {
            this.OnPanelShow.Invoke();
        }

        public void PanelHideDone()
        {
            this.OnPanelHide.Invoke();
        }
    }
}
