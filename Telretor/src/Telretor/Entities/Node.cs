using UnityEngine;

namespace Telretor
{
    /// <summary>
    /// Base scene object. Create and Destroy toggle the GameObject and states.create instead of
    /// instantiating and destroying it, so a pool can reuse the same object.
    /// </summary>
    public class Node : Tweener, ISubscribable
    {
        #region Elements

        /// <summary>
        /// Contain information about the node state when the game is paused.
        /// </summary>
        public struct Pause
        {
            public bool state;                  // Is node under pause now?
            public Vector3 velocity;            // Last velocity of the node when the game was paused.
            public Vector3 angularVelocity;     // Last angular velocity of the node when the game was paused.
        }

        /// <summary>
        /// Control states that special by type.
        /// </summary>
        public struct States
        {
            public bool create;                 // Is node under system control now? When the node is created/destroyed in the special scene.
            public bool pool;                   // Is node created with the pool system additional callbacks?
        }

        #endregion

        #region Fields

        [Header("Node settings")]
        public bool disableOnStart;       // Will  the node destroyed immediately after node initialization in the scene?

        [HideInInspector]
        public int poolIndex;
        [HideInInspector]
        public Pool pool;
        [HideInInspector]
        public Pause pause;
        [HideInInspector]
        public States states;

        #endregion

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// With disableOnStart, a node that has not already been created is switched off silently:
        /// OnDestroy is skipped, but it still returns to its pool. Otherwise Create(true) runs,
        /// which does nothing if Create was called before Start.
        /// </summary>
        protected virtual void Start()
        {
            // To create the node in the special scene. Using node.Create() after call node.Destroy() right after initialization.
            if (!states.create && disableOnStart)
            {
                Destroy(false);
            }
            else
            {
                this.Create(true);
            }
        }

        // Call to subscribe for sudden static events of other classes. Noting crashed/hanged if this object destroyed (in theory).
        public virtual void Subscribe()
        {
        }

        public virtual void Unsubscribe()
        {
        }

        /// <summary>
        /// Create node in the scene and set active it's game object.
        /// </summary>
        public Node Create(bool action = true)
        {
            // Repeated Create calls do nothing, so OnCreate runs once per Create/Destroy cycle.
            if (!states.create)
            {
                this.states.create = true;
                // Activated before OnCreate, so OnEnable has already run when overrides see the
                // object.
                this.gameObject.SetActive(true);

                if (action)
                {
                    this.ResetVelocity();
                    this.OnCreate();
                }
            }

            return this;
        }

        /// <summary>
        /// Destroy node in the scene, disable it's game object and stop all node tweens.
        /// Checks for cache and push to cache if this node was baked in the pool.
        /// </summary>
        public void Destroy(bool action = true)
        {
            // Passing false forces teardown even on a node never created, as Start does, and skips
            // OnDestroy.
            if (states.create || action == false)
            {
                states.create = false;
                // Deactivation already runs StopTweens(false) through OnDisable; this second call
                // passes true.
                this.gameObject.SetActive(false);
                this.StopTweens(true);

                if (this.states.pool)
                {
                    // The node goes back to its pool before OnDestroy runs.
                    this.pool.Destroy(this.GetPoolIndex());
                }

                if (action)
                {
                    this.OnDestroy();
                }
            }
        }

        protected virtual void OnCreate()
        {
        }

        /// <summary>
        /// Unity also calls a method with this name when the GameObject is really destroyed, so
        /// overrides run then as well.
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnEnable()
        {
        }

        /// <summary>
        /// Any deactivation stops tweens, including Destroy or a parent being disabled.
        /// </summary>
        protected virtual void OnDisable()
        {
            this.StopTweens(false);
        }

        protected virtual void OnBecameInvisible()
        {
        }

        protected virtual void OnBecameVisible()
        {
        }

        public virtual int GetPoolStartElementsCount()
        {
            // 0 means the node belongs to no pool.
            return 0; // This node not included into any pool.
        }

        protected virtual void Update()
        {
        }

        protected virtual void LateUpdate()
        {
        }

        protected virtual void FixedUpdate()
        {
        }
    }
}
