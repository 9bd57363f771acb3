// Stand-in for the Unity engine (UnityEngine): plain but runnable; Component and Behaviour.

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Component and Behaviour; lookups and messages go to the owning GameObject,
    /// and toggling enabled on a MonoBehaviour makes Engine call OnEnable or OnDisable.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool dying;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public bool CompareTag(string tag) { return go.tag == tag; }

        // Hooks for other stand-ins (physics, rendering): called once attached (after Instantiate copied the fields) and once destroyed.
        internal virtual void EngineAttached() { }
        internal virtual void EngineDetached() { }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set { if (enabledFlag == value) return; enabledFlag = value; if (this is MonoBehaviour mb) Engine.Refresh(mb); }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
    }
}
