/*
 * Builds one object pool for each poolable Node prefab found under Resources/Prefabs and finds
 * pools by the Node type they hold. Initialize must run before any CreateElement call. Pools are
 * kept in a list for subclass queries and in a dictionary keyed by exact type.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Managers
{
    public static class PoolsManager
    {
        private static List<Pool> pools = new List<Pool>();
        private static Dictionary<Type, Pool> poolsByTypes = new Dictionary<Type, Pool>();
        
        public static void Initialize()
        {
            foreach (var mono in GetPoolable())
            {
                var pool = new Pool(mono);
                pools.Add(pool);
                // The key is the runtime type of the reference's Node component; Dictionary.Add
                // throws if two prefabs share that type.
                poolsByTypes.Add(pool.GetReference().GetComponent<Node>().GetType(), pool);
            }

            Subscribe();
        }
          
        static void Subscribe()
        {

        }

        static void Unsubscribe()
        { 
            
        }

        private static IEnumerable<Node> GetPoolable()
        {
            foreach (var mono in Resources.LoadAll<Node>("Prefabs"))
                if (typeof(IPoolable).IsAssignableFrom(mono.GetType()))
                    yield return mono;
        }
        
        public static T CreateElement<T>() where T : Node
        {
            return GetPool<T>().Create() as T;
        }
        
        public static Pool GetPool<T>() where T : Node
        {
            // The lookup is by exact type, so asking for a base type of a pooled node throws
            // KeyNotFoundException.
            return poolsByTypes[typeof(T)];
        }
        
        public static IEnumerable<T> GetPoolElements<T>() where T : Node
        {
            return GetPool<T>().GetElements().Cast<T>().ToList();
        }

        public static IEnumerable<Pool> GetPools<T>() where T : Node
        {
            // IsSubclassOf is strict, so a pool whose type is exactly T is left out.
            return pools.Where(pool => pool.GetReference().GetComponent<Node>().GetType().IsSubclassOf(typeof(T)));
        }
        
        public static IEnumerable<T> GetPoolsElements<T>() where T : Node
        {
            foreach (var pool in GetPools<T>())
                foreach (var node in pool.GetElements().ToList())
                {
                    yield return (T) node;
                }
        }
    }
}
