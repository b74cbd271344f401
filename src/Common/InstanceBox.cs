using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Shared assets registered by the scene's StarterScene, looked up by their type.
    /// </summary>
    public static class InstanceBox
    {
        private static readonly Dictionary<Type, ScriptableObject> items = new Dictionary<Type, ScriptableObject>();

        /// <summary>
        /// A second asset of the same type replaces the first.
        /// </summary>
        public static void Add(ScriptableObject item)
        {
            items[item.GetType()] = item;
        }

        /// <summary>
        /// Returns null when no asset of that type is registered.
        /// </summary>
        public static T Get<T>() where T : ScriptableObject
        {
            ScriptableObject item;
            return items.TryGetValue(typeof(T), out item) ? (T)item : null;
        }

        public static void Clear()
        {
            items.Clear();
        }
    }
}
