/*
 * Loads one level's Spine picture from Resources into a new instance of SpinePrefab, parents it
 * under this object, and after a 0.1 s delay sets up the light, the picture's animations and the
 * star row. StartSpine must run before StopSpine or MoveBySpine, since both use the picture it
 * stored in spine and newSpine. Each call replaces those references. The resolved level is kept in
 * index so that StarsIdle can later look up how many stars that level has earned.
 */
using System.Collections.Generic;
using Esoteric.Spine;
using Esoteric.Spine.Unity;
using Telretor;
using Telretor.Application;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using UnityEngine;
using Node = Telretor.Node;

public class GlobalElements : Entity
{
    /// <summary>
    /// Glow skeleton: when isLight is set it is scaled from 0 up to 1 after a 1.5 s wait, otherwise
    /// its node is destroyed.
    /// </summary>
    public SkeletonAnimation      light;
    public Node                   SpinePrefab;
    public Node                   starsContainer;
    /// <summary>
    /// One skeleton per star slot. Earned stars play "show" on track 1, the others play "show.bg"
    /// on track 0.
    /// </summary>
    public List<SkeletonAnimation> stars = new List<SkeletonAnimation>();
    public SkeletonAnimation      spine;
    /// <summary>
    /// Level number of the last StartSpine, 1-based, so the code reads levels[index-1].
    /// </summary>
    private int                   index;
    private Node newSpine;
    
    public static List<GameObject> list = new List<GameObject>();
    /// <summary>
    /// GameOver.RandomRate reads this count: even values, including 0, force the video button.
    /// </summary>
    public static int gamesCount = 0;
    
    protected override void Awake()
    {
        base.Awake();
    }
    /// <summary>
    /// The index builds both resource paths. For example, 3 gives
    /// "Finish/Levels.3/Levels_SkeletonData" and "Finish/Levels.3/Levels.3". The JSON is assigned
    /// onto the freshly loaded data asset before Create, so both loads must come first.
    /// </summary>
    private void LoadSpine(int index)
    {
        newSpine = Instantiate(SpinePrefab);
        
        newSpine.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>(string.Format("Finish/Levels.{0}/Levels_SkeletonData", index));
        newSpine.GetComponent<SkeletonAnimation>().skeletonDataAsset.skeletonJSON = Resources.Load<TextAsset>(string.Format("Finish/Levels.{0}/Levels.{0}", index));
       
        newSpine.transform.SetParent(gameObject.transform);
        newSpine.transform.localPosition = Vector3.zero;
        
        newSpine.Create();
    }
    
    /// <summary>
    /// index 0 picks LevelsManager.currentLevel. The picture is loaded at once, but the remaining
    /// setup waits 0.1 s.
    /// </summary>
    public void StartSpine(bool isLight = true,bool fullAnimation = true,bool isStars = false, int index = 0)
    {
        // 0 means the current level here as well as below.
        LoadSpine(index == 0 ? LevelsManager.currentLevel : index);
        Sequence(Tweener.Delay(this, 0.1f), Tweener.Finish(this, () =>
        {
            starsContainer.SetPositionY(350);
            starsContainer.Create();
            
            if (index == 0)
            {
                // The closure sees the original parameter, so the 0-to-current-level mapping is
                // repeated here before it is stored for StarsIdle.
                index = LevelsManager.currentLevel;
            }

            this.index = index;
            
            if (isLight)
            {
                light.GetComponent<Node>().Create();
                light.AnimationState.ClearTracks();
                light.GetComponent<Node>().SetScale(0);
                light.GetComponent<Node>().Sequence(Tweener.Delay(light.GetComponent<Node>(), 1.5),
                    Tweener.Finish(light.GetComponent<Node>(),
                        () =>
                        {
                            light.AnimationState.SetAnimation(0, "Idle", true);
                            
                            light.GetComponent<Node>().Sequence(Tweener.Scale(light.GetComponent<Node>(), 0.5f, 1));
                        }));
            }
            else
            {
                light.GetComponent<Node>().Destroy();
            }
            
            spine = newSpine.GetComponent<SkeletonAnimation>();
            spine.gameObject.GetComponent<MeshRenderer>().sortingOrder = 1;
            spine.Skeleton.SetToSetupPose();
            // Puts both skeletons at the world origin; the local zero set in LoadSpine is relative
            // to this object.
            spine.gameObject.transform.position = new Vector3(0, 0, 0);
            light.gameObject.transform.position = new Vector3(0, 0, 0);
            
            if (fullAnimation)
            {
                spine.AnimationState.ClearTracks();
                spine.AnimationState.SetAnimation(0, "Show", false);
                // After "Show" finishes, the handler clears the track and queues a looping "Idle".
                spine.AnimationState.Complete += delegate(TrackEntry trackEntry) { spine.AnimationState.ClearTracks(); spine.AnimationState.AddAnimation(0, "Idle", true, 0.0f);};
            }
            else
            {
                spine.AnimationState.ClearTracks();
                spine.AnimationState.AddAnimation(0, "Idle", true, 0.0f);
            }

            if (isStars)
            {
                for (int i = 0; i < stars.Count; i++)
                {
                    stars[i].GetComponent<Node>().Create();
                    stars[i].AnimationState.ClearTracks();
                    stars[i].skeleton.SetToSetupPose();
                    // Compares the slot with the level's earned stars. With 2 stars and 3 slots,
                    // slots 0 and 1 play "show" and slot 2 plays "show.bg".
                    if (LevelsManager.structure.levels[index-1].stars > i)
                    {
                        stars[i].AnimationState.SetAnimation(1, "show", false);
                        // The stars live on between calls, so the handler added before is taken off
                        // first.
                        stars[i].AnimationState.Event -= OnStarEvent;
                        stars[i].AnimationState.Event += OnStarEvent;
                    }
                    else
                    {
                        stars[i].AnimationState.SetAnimation(0, "show.bg", false);
                    }
                    // The handler is removed before it is added, so each star keeps a single
                    // OnStarComplete. Any star finishing a track triggers StarsIdle.
                    stars[i].AnimationState.Complete -= OnStarComplete;
                    stars[i].AnimationState.Complete += OnStarComplete;
                }
            }

            if (fullAnimation)
            {
                // Only the full animation raises the picture-complete event, 1.6 s after setup.
                Sequence(Tweener.Delay(this, 1.6f), Tweener.Finish(this, () => EventsManager.OnPictureCompleteAnimation()));
            }
            
        }));
    }


    void OnStarEvent(TrackEntry trackEntry, Esoteric.Spine.Event e)
    {
        EventsManager.OnSpineEvent(e.ToString());
    }

    void OnStarComplete(TrackEntry trackEntry)
    {
        StarsIdle();
    }

    /// <summary>
    /// Sets every earned star to a looping "idle" on track 1, using the level stored by the last
    /// StartSpine.
    /// </summary>
    void StarsIdle()
    {
        for (int i = 0; i < stars.Count; i++)
        {
            if (LevelsManager.structure.levels[index-1].stars > i)
            {
                stars[i].AnimationState.ClearTrack(1);
                stars[i].AnimationState.SetAnimation(1,"idle",true);
            }
        }
    }
    
    public void StopSpine()
    {
        // Destroys the picture the last StartSpine set up; earlier ones are not tracked here.
        // Object.Destroy, since Node's own Destroy(bool) would take the GameObject as a bool and
        // switch this node off.
        Object.Destroy(spine.gameObject);
        // The star nodes are destroyed but stay in the list. The next StartSpine with isStars
        // calls Create on them again.
        for(int i = 0; i < stars.Count; i++)
        {
            stars[i].GetComponent<Node>().Destroy();
        }
    }
    
    public void StopLight()
    {
        light.GetComponent<Node>().Destroy();
    }
    
    /// <summary>
    /// Moves the latest picture's node by y over time, with no horizontal change.
    /// </summary>
    public void MoveBySpine(float time, float y)
    {
        newSpine.GetComponent<Node>().MoveBy(time, 0, y);
    }
    
    public void MoveByStars(float time, float y)
    {
        starsContainer.MoveBy(time, 0, y);
    }

    /// <summary>
    /// StartSpine calls Create on the container again and puts it back at y 350.
    /// </summary>
    public void StopStars()
    {
        starsContainer.Destroy();
    }
}
