// Stand-in for Unity's UnityEngine.Object and ScriptableObject: names, cloning and asset creation,
// done plainly by the stand-in host (Engine.cs).
using System;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        public string name
        {
            get => this is Component component && component.gameObject != null ? component.gameObject.name : _name;
            set
            {
                if (this is Component component && component.gameObject != null) component.gameObject.name = value;
                else _name = value;
            }
        }

        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>
        /// Clones a GameObject with its children and components (or an asset); references inside
        /// the clone point at the clone.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => StandIn.Engine.Clone(original);

        /// <summary>
        /// The first component of the type on an active object of the scene.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object => StandIn.Engine.Find<T>();

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target is Component component ? component.gameObject : target as GameObject;
            if (gameObject != null) gameObject.Persistent = true;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = "";
            StandIn.Engine.InitSerialized(asset);
            StandIn.Engine.SendMessage(asset, "Awake");
            StandIn.Engine.SendMessage(asset, "OnEnable");
            return asset;
        }
    }
}
