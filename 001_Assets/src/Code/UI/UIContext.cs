/*
 * Hangs arbitrary objects on a GameObject through a UIContext component that is added on first
 * use: one unnamed context value, plus a dictionary of named values created when first needed. The
 * static Get methods read them back and return null or default(T) when the component or the entry
 * is absent. Dettach removes the component, and with it both kinds of value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class UIContext : MonoBehaviour
    {
        public object context;

        public Dictionary<string, object> pairs;

        public static void Attach(GameObject go, object context)
        {
            UIContext target = go.GetComponent<UIContext>();
            if(target == null)
            {
                target = go.AddComponent<UIContext>();

            }
            // Overwrites any earlier unnamed context; the named pairs are left as they are.
            target.context = context;

        }

        public static void Attach(GameObject go,string name, object context)
        {
            
            UIContext target = go.GetComponent<UIContext>();
            if (target == null)
            {
                target = go.AddComponent<UIContext>();

            }
            if(target.pairs == null)
            {
                target.pairs = new Dictionary<string, object>();
            }
            target.pairs[name] = context;
        }

        public static void Dettach(GameObject go)
        {
            UIContext target = go.GetComponent<UIContext>();
            if (target != null)
            {
                // DestroyImmediate removes the component at once, so a Get in the same frame
                // already finds nothing.
                DestroyImmediate(target);
            }
        }

        public static object Get(GameObject go)
        {
            UIContext target = go.GetComponent<UIContext>();
            if (target != null)
            {
                return target.context;
            }
            return null;
        }

        public static T Get<T>(GameObject go)
        {
            UIContext target = go.GetComponent<UIContext>();
            if (target != null && target.context != null)
            {
                // The explicit cast throws InvalidCastException if the stored object is not a T.
                return (T)target.context;
            }
            return default(T);
        }

        public static T Get<T>(GameObject go,string name)
        {
            UIContext target = go.GetComponent<UIContext>();
            object item;
            if (target != null && target.pairs != null && target.pairs.TryGetValue(name,out item))
            {
                return (T)item;
            }
            return default(T);
        }
    }
}
