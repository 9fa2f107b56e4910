// Stand-in for the Unity engine: components, behaviours and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner == null ? null : owner.transform; }
        }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set
            {
                if (owner != null)
                {
                    owner.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        internal void Attach(GameObject gameObject)
        {
            owner = gameObject;
        }

        internal object CloneComponent()
        {
            return MemberwiseClone();
        }

        internal override Object Clone(Transform parent)
        {
            GameObject copy = (GameObject)gameObject.Clone(parent);
            return copy.GetComponent(GetType());
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            Behaviour behaviour = this as Behaviour;
            if (behaviour != null)
            {
                behaviour.Destroying();
            }
            destroyed = true;
            // A Transform is flagged destroyed but stays in its object's component list; Unity
            // refuses to destroy a Transform and logs an error instead.
            if (owner != null && !(this is Transform))
            {
                owner.components.Remove(this);
            }
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return owner.GetComponentsInParent<T>(); }

        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { owner.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool enabledCalled;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && awoken)
                {
                    SetEnabledState(value);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>Awake the first time the object is active; OnEnable/OnDisable as it changes.</summary>
        internal void ActivationChanged(bool nowActive)
        {
            if (destroyed)
            {
                return;
            }
            if (nowActive && !awoken)
            {
                awoken = true;
                Engine.Awaken(this);
            }
            if (isEnabled && !destroyed)
            {
                SetEnabledState(nowActive);
            }
        }

        private void SetEnabledState(bool on)
        {
            if (on == enabledCalled)
            {
                return;
            }
            enabledCalled = on;
            Engine.CallMethod(this, on ? "OnEnable" : "OnDisable", null);
            // Coroutines stop on every disable here, including enabled = false; Unity stops them
            // when the game object is deactivated or the behaviour destroyed, but not when only
            // the behaviour is disabled.
            if (!on && this is MonoBehaviour)
            {
                ((MonoBehaviour)this).StopAllCoroutines();
            }
        }

        internal void Destroying()
        {
            if (enabledCalled)
            {
                SetEnabledState(false);
            }
            if (awoken)
            {
                Engine.CallMethod(this, "OnDestroy", null);
            }
            if (this is MonoBehaviour)
            {
                ((MonoBehaviour)this).StopAllCoroutines();
                ((MonoBehaviour)this).CancelInvoke();
            }
        }
    }
}
