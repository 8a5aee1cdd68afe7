/*
 * Reward button whose look shows whether its reward is used: ChangeState(true) hides the coin
 * display and recentres the image after a 0.2 s delay, while ChangeState(false) restores them at
 * once.
 */
using UnityEngine;
using DG.Tweening;
using Telretor;

public class RewardButton : Telretor.Application.Entities.Entity
{
    public GameObject coins;
    public GameObject coinsImage;
    public GameObject image;

    public bool state;

    public RewardButton() {}

    public void ChangeState(bool used)
    {
        if(used)
        {
            this.Sequence(Tweener_Delay.Delay(this, 0.2f),
                          Tweener_Misc.Finish(this, () => {
                              image.transform.localPosition = new Vector3(0, 0f, 0f);
                              coins.SetActive(false);
                              coinsImage.SetActive(false);
                              // state turns true only when the delay ends, so it lags behind the
                              // call.
                              state = true;
                          }));
        }
        else
        {
            image.transform.localPosition = new Vector3(0, 32f, 0f);
            coins.SetActive(true);
            coinsImage.SetActive(true);
            state = false;
        }
        
    }
}
