using System;
using MMO.Framework.Timer;
using UnityEngine;

namespace MMO.Framework.UI
{
    /// <summary>
    /// A window class bound to the instance of its Path prefab by GTWindowManager.OpenWindow.
    /// </summary>
    public class GTWindow
    {
        public EWindowType Type;
        public string Path;
        public EWindowMaskType MaskType;
        public EWindowShowMode ShowMode;

        public Transform transform { get; set; }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnAddButtonListener()
        {
        }

        /// <summary>
        /// Runs OnAwake, then OnAddButtonListener, once the prefab is bound.
        /// </summary>
        internal void Bind(Transform root)
        {
            transform = root;
            OnAwake();
            OnAddButtonListener();
        }

        /// <summary>
        /// Calls the action once, delay seconds from now.
        /// </summary>
        public void PlayInvoke(float delay, Action action)
        {
            GTTimerManager.Instance.AddTimer(delay, action, 1);
        }
    }
}
