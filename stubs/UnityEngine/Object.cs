// Stand-in for Unity's UnityEngine.Object: names, the "destroyed object equals null" rule,
// Instantiate (copies an object tree), Destroy at the end of the frame, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string m_Name;

        public string name
        {
            get { return m_Name ?? (this is Component c && c.gameObject != null ? c.gameObject.name : ""); }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else m_Name = value; }
        }

        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            if (da || db) return da && db;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && Dead(this));
        public override int GetHashCode() => id;

        /// <summary>
        /// Instantiate over the original's fields in this stub copies reference values as they
        /// stand, so a list or array field in the clone is the same instance as the original's.
        /// Unity copies a ScriptableObject through serialization and gives the clone its own lists
        /// and arrays.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, false, (position, rotation));

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            if (t > 0) Engine.DestroyLater(obj, t);
            else Engine.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// This stub marks the root of the target's hierarchy as persistent even when the target
        /// sits lower down. Unity applies DontDestroyOnLoad only to root objects and logs a warning
        /// for any other object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(GameObject) == typeof(T)) return Engine.LiveObjects().Where(g => g.activeInHierarchy).Cast<T>().ToArray();
            return Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => c is T && !c.destroyed && (!(c is Behaviour b) || b.enabled)).Cast<T>().ToArray();
        }
    }

    /// <summary>Copies an object tree with its components' fields, pointing references inside the tree at the copies.</summary>
    static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                foreach (var f in Serial.AllFields(so.GetType())) f.SetValue(copy, f.GetValue(so));
                copy.name = so.name + "(Clone)";
                return copy;
            }
            // Any Object that is neither a GameObject, a Component nor a ScriptableObject, such as
            // a material or a texture, comes back as the same instance in this stub, where Unity
            // returns a new copy.
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return original;
            var map = new Dictionary<Object, Object>();
            var clone = CopyTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            var t = clone.transform;
            foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
            if (parent != null) t.SetParentInternal(parent, false);
            if (place.HasValue) { t.position = place.Value.pos; t.rotation = place.Value.rot; }
            else if (parent != null && worldStays) { t.position = srcGo.transform.position; }
            clone.SetAssetRecursive(parent != null ? parent.gameObject.asset : false);
            Engine.Register(clone);
            if (original is Component oc) return map[oc];
            return clone;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, blank = src.blank };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                nc.filled = c.filled;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children.ToList())
            {
                if (child.gameObject.destroyed) continue;
                var cc = CopyTree(child.gameObject, map);
                cc.transform.SetParentInternal(go.transform, false);
            }
            return go;
        }

        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            if (src is GameObject) return;
            if (src is Transform st)
            {
                var dt = (Transform)dst;
                dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
                if (st is RectTransform sr && dt is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; }
                return;
            }
            foreach (var f in Serial.AllFields(src.GetType()))
            {
                if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component)) continue;
                bool engineField = Serial.IsEngineType(f.DeclaringType);
                if (engineField ? f.IsNotSerialized : !(Serial.IsSerialized(f) && Serial.IsSerializableType(f.FieldType))) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, engineField));
            }
        }

        internal static object CopyValue(object v, Dictionary<Object, Object> map, bool shallow)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
            // A UnityEvent field in the clone starts with no listeners in this stub. Unity carries
            // over the listeners set in the inspector, though not the ones added with AddListener.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(type);
            if (v is Array arr)
            {
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, shallow), i);
                return na;
            }
            if (v is System.Collections.IList list && type.IsGenericType)
            {
                var nl = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var e in list) nl.Add(CopyValue(e, map, shallow));
                return nl;
            }
            if (shallow || !type.IsDefined(typeof(SerializableAttribute), false)) return v;
            var copy = Activator.CreateInstance(type, true);
            foreach (var f in Serial.AllFields(type)) f.SetValue(copy, CopyValue(f.GetValue(v), map, false));
            return copy;
        }
    }
}
