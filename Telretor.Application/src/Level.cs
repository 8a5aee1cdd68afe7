/*
 * Level-select tile: CreateLevel fills a pooled tile from a DBLevel record and pops it in with a
 * staggered animation, and OnClick reacts according to whether the tile is the last available
 * level, an earlier one or a later one.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using Telretor;
using Telretor.Application;
using Telretor.Application.Managers;

public class Level : Telretor.Application.Entities.Element, Telretor.Entities.IPoolable
{  
    public Telretor.Entities.Text levelNumber;
    public Image image;
    public Telretor.Node locked;
    public GameObject unLocked;
    public Telretor.Node lokedImg;
    public GameObject currentImage;

    public Color active;
    public Color inactive;

    public int index;
    public List<Telretor.Node> stars = new List<Telretor.Node>();

    public void OnClick()
    {
        // Only the last available level starts play; it becomes current, the game is reset and the
        // TUTORIAL state begins.
        if (index == LevelsManager.lastAvailable)
        {
            LevelsManager.currentLevel = LevelsManager.lastAvailable;
            Telretor.Application.EventsManager.OnReset();
            StatesManager.ChangeState(StatesManager.State.TUTORIAL);
        }
        else if (index < LevelsManager.lastAvailable)
        {
            Telretor.Application.EventsManager.OnSpineScreen(index);
        }
        else if (index > LevelsManager.lastAvailable)
        {
            EventsManager.OnLevelNotAvailable();

            // Shakes the lock icon 20 to the left and 30 to the right, then returns it to its
            // local origin.
            lokedImg.Sequence(Tweener_Move.MoveBy(lokedImg, 0.2, -20, 0, 0),
                              Tweener_Move.MoveBy(lokedImg, 0.1, 30, 0, 0),
                              Tweener_Move.Move(lokedImg, 0.05, 0, 0, 0));
        }
    }

    public void CreateLevel(LevelsManager.DBLevel level)
    {
        index = level.index;
        levelNumber.SetData(level.index);
        image.sprite = Resources.Load<Sprite>(string.Format("Levels-miniatures/Level.{0}", level.index));
        if (index == LevelsManager.lastAvailable)
        {
            image.enabled = false;
            currentImage.SetActive (true);
        }
        else
        {
            image.enabled = true;
            currentImage.SetActive(false);
        }

        // States other than LOCKED and UNLOCKED leave the views as a previous use of the pooled
        // tile set them.
        if (level.state == LevelsManager.LevelState.LOCKED)
        {
            locked.gameObject.SetActive(true);
            unLocked.SetActive(false);
            image.gameObject.SetActive(false);
            levelNumber.SetColor(inactive);
        }
        else if(level.state == LevelsManager.LevelState.UNLOCKED)
        {
            locked.gameObject.SetActive(false);
            unLocked.SetActive(true);
            image.gameObject.SetActive(true);
            levelNumber.SetColor(active);
        }

        if (level.stars > 0)
        {
            // Only the star node matching the count is created, so stars must be between 1 and the
            // size of the list.
            stars[level.stars - 1].Create(true);
        }
        this.SetScale(0);

        // The delay grows with the index, e.g. level 10 waits 0.3 s, so the tiles appear in
        // sequence; the spawn event fires before the pop, which overshoots to 0.95, dips to 0.75
        // and settles at 0.85.
        this.Sequence(Tweener_Delay.Delay(this, level.index * 0.03f),
                      Tweener_Misc.Finish(this, () => {
                          Telretor.Application.EventsManager.OnLevelItemSpawn();
                      }),
                      Tweener_Scale.Scale(this, 0.2f, 0.95f),
                      Tweener_Scale.Scale(this, 0.1f, 0.75f),
                      Tweener_Scale.Scale(this, 0.05f, 0.85f));
    }
}
