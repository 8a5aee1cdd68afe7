/*
 * Pauses and resumes every pool of Element on the matching events. OnReset empties those pools
 * after destroying the children of each node flagged as created.
 */
using DG.Tweening;
using Telretor.Application.Entities;
using Telretor.Application;
using UnityEngine;

namespace Telretor.Application.Managers
{
    public static class ElementsManager
    {
        public static void Initialize()
        {
            Subscribe();
        }

        static void Subscribe()
        {
            EventsManager.Pause += OnPause;
            EventsManager.Resume += OnResume;
            EventsManager.Update += OnUpdate;
        }

        static void Unsubscribe() { }

        static void OnReset() {
            foreach (Pool pool in PoolsManager.GetPools<Element>()) {
                foreach (Node element in pool.GetElements()) {
                    // Only nodes whose create state is set have their children destroyed; the pool
                    // is cleared in every case.
                    if (element.states.create) {
                        foreach (Transform child in element.transform) {
                            child.GetComponent<Node>().Destroy(true);
                        }
                    }
                }
                pool.Clear();
            }
        }

        static void OnPause() {
            foreach (Pool pool in PoolsManager.GetPools<Element>()) {
                pool.Pause();
            }
        }

        static void OnResume() {
            foreach (Pool pool in PoolsManager.GetPools<Element>()) {
                pool.Resume();
            }
        }

        static void OnUpdate() {
        
        }
    }
}
