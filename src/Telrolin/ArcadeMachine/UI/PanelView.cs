/*
 * Base for animated panels. Show and Hide only set the animator's "Show" or "Hide" trigger, while
 * IsActivated changes only through PanelStateChanged. SetTab stores an index that subclasses such
 * as StoreController read when they open.
 */
using UnityEngine;

namespace Telrolin.ArcadeMachine.UI
{
    public class PanelView : MonoBehaviour
    {
        public Animator Animator;

        public bool IsActivated
        {
            get
            {
                return this._isActivated;
            }
        }

        private string _ShowTriggerLabel = "Show";
        private string _HideTriggerLabel = "Hide";

        private bool _isActivated = false;
        protected int _tabIndex;

        public virtual void Show()
        {
            this.Animator.SetTrigger(_ShowTriggerLabel);
        }

        public virtual void Hide()
        {
            this.Animator.SetTrigger(_HideTriggerLabel);
        }

        public virtual void PanelStateChanged(bool isActive)
        {
            this._isActivated = isActive;
        }

        public void SetTab(int tab)
        {
            this._tabIndex = tab;
        }
    }
}
