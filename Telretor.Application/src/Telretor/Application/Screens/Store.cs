/*
 * Runs a horizontally scrolling store screen: it builds one node per item marker, snaps the scroll
 * onto the nearest slot and shows the one action button that fits the centred item's state.
 * CreateStore lays out standard, social, video and regular markers in that order, spaceX apart.
 * The code indexes items and ItemsManager.allItems with the same selectedItem, so both lists must
 * share that order. FixedUpdate picks the centred slot and scales items, Update and OnPointerUp
 * tween the content onto that slot, and OnBuyClick unlocks an item through a social link, rewarded
 * videos or currency, or selects an unlocked one.
 */
using Telretor.Entities;
using System.Collections.Generic;
using UnityEngine;
using Telretor;
using Telretor.Application.Managers;
using UnityEngine.UI;
using DG.Tweening;
using Telretor.Platform;
using Text = Telretor.Entities.Text;

namespace Telretor.Application.Screens
{
    public class Store : Screen
    {
        public BGAnimate bGAnimate;
        public Node randomPrefab;
        public Node content;
        public ScrollRect scrollRect;
        public Text playText, videoCount;
        /// <summary>
        /// Index of the slot under the centre, recomputed from the content position on each fixed
        /// step while the screen is fully shown.
        /// </summary>
        public int selectedItem;
        /// <summary>
        /// Content local x that centres selectedItem, always -spaceX * selectedItem; the snap
        /// tweens move the content here.
        /// </summary>
        public float selectedItemPos;
        public float magnetVelocity;

        public GameObject instagramButton, twitterButton, facebookButton, youtubeButton, costButton;
        public VideoButton videoButton;
        public GameObject playButton;
        public VideoButton video;
        public Text coinsText;

        public List<Node> items = new List<Node>();

        /// <summary>
        /// posX and posY are layout cursors used only while CreateStore places items.
        /// </summary>
        private float contentWidth, posX, posY;
        private bool activeScreen;
        private bool isCreatedStore;

        /// <summary>
        /// spaceX is the slot width in content units and drives layout, slot picking and snapping;
        /// spaceY only pushes items down by that amount.
        /// </summary>
        float spaceY = 1000, spaceX = 200;
        private float contentStartPos;
        /// <summary>
        /// State to return to when the store closes; OnStartShowing leaves it unchanged when the
        /// store was entered from GIFT.
        /// </summary>
        private StatesManager.State state;
        private int prevItem;
        private bool pointerDown;
        /// <summary>
        /// True once a snap tween has started after a release; OnPointerDown clears it, so Update
        /// snaps at most once per drag.
        /// </summary>
        private bool scrollMoved;

        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            // activeScreen is set in OnFinishShowing and cleared in OnStartHiding, so buttons
            // change only while the screen is fully shown; scaling runs at all times.
            if (activeScreen)
                UpdateSelectedItem();

            ScaleItems();
        }
        private void MagnetOnItems()
        {
            magnetVelocity = (selectedItemPos - content.transform.localPosition.x) / 1.5f;
            scrollRect.velocity = new Vector2(scrollRect.velocity.x + magnetVelocity, 0);
        }
        private void ScaleItems()
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Slot 0, the random item, is skipped and keeps its own scale.
                if (i > 0)
                {
                    // Slots from standart+social up to standart+social+video-1 are the video items
                    // and peak at 230; all others peak at 280. Scale is the peak minus twice the
                    // world x, clamped to at least 100: at x=40 a regular item gets 280-80=200,
                    // and at x=100 it gets 80, which clamps to 100.
                    if (i > ItemsManager.structure.markers.standart.Count + ItemsManager.structure.markers.social.Count - 1 & i < ItemsManager.structure.markers.standart.Count + ItemsManager.structure.markers.social.Count + ItemsManager.structure.markers.video.Count)
                    {
                        Node_Scale.SetScale(items[i], Mathf.Clamp(230 - Mathf.Abs(0 - items[i].transform.position.x * 2), 100, 230));
                    }
                    else
                    {
                        Node_Scale.SetScale(items[i], Mathf.Clamp(280 - Mathf.Abs(0 - items[i].transform.position.x * 2), 100, 280));
                    }
                }
            }
        }
        private void UpdateSelectedItem()
        {
            // The int cast truncates toward zero, so this picks the nearest slot: with spaceX 200,
            // x=-299 gives -399/200=-1 and slot 1, while x=-300 gives -400/200=-2 and slot 2. A
            // positive x gives a negative index, which the clamp turns into 0.
            selectedItem = Mathf.Clamp(-((int)(content.transform.localPosition.x - spaceX / 2) / (int)(spaceX)), 0, items.Count - 1);
            selectedItemPos = -spaceX * selectedItem;

            items[selectedItem].Sequence(
                Tweener_Rotate.RotateBy(items[selectedItem], 0, 0, 3)
            );

            // Every button is hidden on each step, then at most one is shown again, so what is
            // visible always follows the current slot.
            costButton.SetActive(false);
            instagramButton.SetActive(false);
            twitterButton.SetActive(false);
            facebookButton.SetActive(false);
            youtubeButton.SetActive(false);
            videoButton.Destroy(true);
            playButton.SetActive(false);

            if (ItemsManager.allItems[selectedItem].state == ItemsManager.ItemState.LOCKED)
            {
                // Slots 2 to 5 map to the Facebook, Twitter, Instagram and YouTube buttons; this
                // requires exactly two standard entries ahead of the social ones.
                if (selectedItem == 2)
                {
                    facebookButton.SetActive(true);
                }
                else if (selectedItem == 3)
                {
                    twitterButton.SetActive(true);
                }
                else if (selectedItem == 4)
                {
                    instagramButton.SetActive(true);
                }
                else if (selectedItem == 5)
                {
                    youtubeButton.SetActive(true);
                }
                else if (selectedItem > 5 &
                selectedItem < ItemsManager.structure.markers.video.Count + ItemsManager.structure.markers.social.Count + 2)
                {
                    videoButton.Create(true);
                    videoCount.SetData(ItemsManager.allItems[selectedItem].cost);
                }
                else if (selectedItem >=
                ItemsManager.structure.markers.video.Count
                + ItemsManager.structure.markers.social.Count + 2)
                {
                    // Every locked slot past the video range is bought with currency.
                    costButton.SetActive(true);
                }
            }
            else if (ItemsManager.allItems[selectedItem].state == ItemsManager.ItemState.AVAILABLE)
            {
                playButton.SetActive(true);
                // The play button reads SELECTED only when this item is ItemsManager's current
                // item.
                if (ItemsManager.currentItemIndex == items[selectedItem].GetComponent<StoreItem>().itemRef.index)
                    playText.SetData("SELECTED");
                else
                    playText.SetData("SELECT");
            }

            // prevItem starts at 0, so the event fires on the first step whenever the opening slot
            // is not 0, and afterwards only when the slot changes.
            if (prevItem != selectedItem)
            {
                EventsManager.OnStoreSelected();
            }

            prevItem = selectedItem;
        }

        protected void OnCoinsAdded()
        {
            coinsText.SetData(CounterManager.values.currency);
        }

        public void OnVideoClick()
        {
            // On success the game switches to GIFT with 50 and closes the store; on failure the
            // video button shakes by +20, -30, +10, ending where it started.
            ServicesManager.ShowIncentivized(result =>
            {
                if (result)
                {
                    StatesManager.ChangeState(StatesManager.State.GIFT, 50);

                    Hide();
                }
                else
                {
                    video.Sequence(
                        Tweener_Delay.Delay(video, 0.3f),
                        Tweener_Move.MoveBy(video, 0.1f, 20, 0),
                        Tweener_Move.MoveBy(video, 0.07f, -30, 0),
                        Tweener_Move.MoveBy(video, 0.05f, 10, 0)
                    );
                }
            });
        }

        public void OnBuyClick()
        {
            // Must check the same state UpdateSelectedItem used, so the action matches the button
            // the player saw.
            if (ItemsManager.allItems[selectedItem].state == ItemsManager.ItemState.LOCKED)
            {
                if (selectedItem == 2)
                {
                    Media.OpenPublisherFacebook();

                    // Buy runs after a 0.2 delay no matter what happens on the opened page; the
                    // unlock does not wait for any result from it.
                    Sequence(
                        Tweener_Delay.Delay(this, 0.2f),
                        Tweener_Misc.Finish(this, () =>
                        {
                            Buy();
                        })
                    );
                }
                else if (selectedItem == 3)
                {
                    Media.OpenPublisherTwitter();

                    Sequence(
                        Tweener_Delay.Delay(this, 0.2f),
                        Tweener_Misc.Finish(this, () =>
                        {
                            Buy();
                        })
                    );
                }
                else if (selectedItem == 4)
                {
                    Media.OpenPublisherInstagram();

                    Sequence(
                        Tweener_Delay.Delay(this, 0.2f),
                        Tweener_Misc.Finish(this, () =>
                        {
                            Buy();
                        })
                    );
                }
                else if (selectedItem == 5)
                {
                    Media.OpenPublisherYoutube();

                    Sequence(
                        Tweener_Delay.Delay(this, 0.2f),
                        Tweener_Misc.Finish(this, () =>
                        {
                            Buy();
                        })
                    );
                }
                else if (selectedItem > 5 &
                selectedItem <
                ItemsManager.structure.markers.video.Count
                + ItemsManager.structure.markers.social.Count + 2)
                {
                    ServicesManager.ShowIncentivized(result =>
                    {
                        if (result)
                        {
                            // The slot stays LOCKED, and the saved record takes the true flag
                            // after each watched video.
                            ItemsManager.Save(
                                items[selectedItem].GetComponent<StoreItem>().itemRef,
                                ItemsManager.ItemState.LOCKED, true
                            );

                            ItemsManager.allItems[selectedItem].cost -= 1;

                            // Buy runs only when the StoreItem's own itemRef cost reaches 0, so
                            // the decrement on allItems above must reach that same record; an item
                            // with cost 3 needs three successful videos.
                            if (items[selectedItem].GetComponent<StoreItem>().itemRef.cost == 0)
                            {
                                Buy();
                            }
                        }
                    });
                }
                else if (selectedItem >=
                ItemsManager.structure.markers.video.Count
                + ItemsManager.structure.markers.social.Count + 2)
                {
                    // The check uses >=, so currency 100 against cost 100 buys the item and leaves
                    // 0.
                    if (CounterManager.values.currency >=
                    items[selectedItem].GetComponent<StoreItem>().itemRef.cost)
                    {
                        CounterManager.RemoveCurrency(
                            items[selectedItem].GetComponent<StoreItem>().itemRef.cost
                        );
                        Buy();
                    }
                    else
                    {
                        EventsManager.OnLevelNotAvailable();
                        // Too little currency shakes the video node with the same +20, -30, +10
                        // motion as OnVideoClick.
                        video.Sequence(
                            Tweener_Delay.Delay(video, 0.3f),
                            Tweener_Move.MoveBy(video, 0.1f, 20, 0),
                            Tweener_Move.MoveBy(video, 0.07f, -30, 0),
                            Tweener_Move.MoveBy(video, 0.05f, 10, 0)
                        );
                    }
                }
            }
            else
            {
                // Persisted so the next opening of the store starts centred on this slot.
                PlayerPrefs.SetInt("StoreCurrent", selectedItem);

                EventsManager.OnStoreItemSelected();

                // Slot 0 turns on random mode; both branches then report the item and return to
                // the saved state once the screen has hidden.
                if (selectedItem == 0)
                {
                    ItemsManager.Random = true;
                    EventsManager.OnItemSelected(items[selectedItem].GetComponent<StoreItem>().itemRef);

                    Hide(() =>
                    {
                        StatesManager.ChangeState(state);
                    });
                }
                else
                {
                    ItemsManager.Random = false;
                    EventsManager.OnItemSelected(items[selectedItem].GetComponent<StoreItem>().itemRef);

                    Hide(() =>
                    {
                        StatesManager.ChangeState(state);
                    });
                }
            }
        }

        /// <summary>
        /// Unlocks the centred item: it saves AVAILABLE, updates the in-memory state so the next
        /// fixed step shows the play button, announces the item, records the unlock, runs the
        /// item's own Buy, persists the slot and closes the store.
        /// </summary>
        public void Buy()
        {
            EventsManager.OnItemBuy();

            ItemsManager.Save(
                items[selectedItem].GetComponent<StoreItem>().itemRef,
                ItemsManager.ItemState.AVAILABLE, false);

            ItemsManager.allItems[selectedItem].state = ItemsManager.ItemState.AVAILABLE;

            EventsManager.OnItemSelected(items[selectedItem].GetComponent<StoreItem>().itemRef);
            ItemsManager.unlockItems.Add(items[selectedItem].GetComponent<StoreItem>().itemRef);
            items[selectedItem].GetComponent<StoreItem>().Buy();
            EventsManager.OnNewMarker();

            PlayerPrefs.SetInt("StoreCurrent", selectedItem);

            Hide();
        }

        public override void Subscribe()
        {
            EventsManager.Store += Show;
            EventsManager.CurrencyChange += OnCoinsAdded;
            // Menu both builds the store and hides this screen; CreateStore is subscribed first,
            // so it runs before Hide.
            EventsManager.Menu += CreateStore;
            EventsManager.Menu += Hide;
        }
        public override void Unsubscribe()
        {
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            bGAnimate.StartAnimation();

            coinsText.SetData(CounterManager.values.currency);

            // Entering from GIFT, the state saved earlier is kept, so closing the store goes back
            // past the gift flow.
            if (StatesManager.previousState != StatesManager.State.GIFT)
                state = StatesManager.previousState;

            // The default of 1 opens on the first slot after the random item when nothing has been
            // saved.
            selectedItem = PlayerPrefs.GetInt("StoreCurrent", 1);
            selectedItemPos = -spaceX * selectedItem;
            contentStartPos = selectedItemPos;
            // The content is placed directly on the slot's snap position, so no snap tween is
            // needed when the screen opens.
            content.transform.localPosition = new Vector3(contentStartPos, 0, 0);

            // foreach applies an explicit cast to each Node, so every entry in items must really
            // be a StoreItem, and that type must have a coroutine named HatAnimation.
            foreach (StoreItem storeItem in items)
            {
                storeItem.StartCoroutine("HatAnimation");
            }
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
            activeScreen = true;
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            activeScreen = false;
            bGAnimate.StopAnimation();

        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();


            // Resets the buttons to a selected-play look; it holds on the next opening until the
            // first fixed step after the show finishes.
            costButton.SetActive(false);
            instagramButton.SetActive(false);
            twitterButton.SetActive(false);
            facebookButton.SetActive(false);
            youtubeButton.SetActive(false);
            videoButton.Destroy(true);
            playButton.SetActive(true);
            playText.SetData("SELECTED");
        }

        public void OnReturnClick()
        {
            StatesManager.ChangeState(state);
            Hide();
        }

        public void OnPointerDown()
        {
            // Stops any running snap tween so it does not fight the drag, and re-arms the single
            // snap in Update.
            content.StopTweens(false);
            scrollMoved = false;
            pointerDown = true;
        }
        public void OnPointerUp()
        {
            pointerDown = false;
            // A fast release (speed 200 or more) inside the range -spaceX*count to 0 is left to
            // coast, and Update snaps once it slows. A slow release, or a release outside that
            // range, snaps at once; for example x=+50 with speed 500 still snaps.
            if (!(Mathf.Abs(scrollRect.velocity.x) < 200f) && !(content.transform.localPosition.x < -spaceX * items.Count) && !(content.transform.localPosition.x > 0))
                return;
            scrollMoved = true;
            scrollRect.velocity = new Vector2(0, 0);
            // The move is relative: with the content at -230 and slot 1 at -200, it slides +30
            // over 0.2 seconds.
            content.Sequence(
            Tweener_Move.MoveBy(content, 0.2f, selectedItemPos - content.transform.localPosition.x)
        );
        }

        protected override void Update()
        {
            // Waits until the finger is up, no snap has run since the last press, and the speed is
            // under 200.5; it then zeroes the velocity so the scroll does not keep coasting during
            // the tween.
            if (pointerDown || scrollMoved || !(Mathf.Abs(scrollRect.velocity.x) < 200.5f))
                return;
            scrollMoved = true;
            scrollRect.velocity = new Vector2(0, 0);
            content.Sequence(
               Tweener_Move.MoveBy(content, 0.2f, selectedItemPos - content.transform.localPosition.x)
           );
        }
        #region create store
        public void CreateStore()
        {
            if (!isCreatedStore)
            {
                // Clears the list and pool and removes the random node before rebuilding, so a
                // rebuild adds nothing twice.
                items.Clear();
                randomPrefab.Destroy(true);
                PoolsManager.GetPool<StoreItem>().Clear();
                // Width is the slot count times spaceX plus the screen width; with 4 social, 10
                // regular and 5 video markers that is (4+10+1+5)*200 = 4000 plus the screen width.
                contentWidth = (ItemsManager.structure.markers.social.Count + ItemsManager.structure.markers.regular.Count + 1 + ItemsManager.structure.markers.video.Count) * spaceX + UnityEngine.Screen.width;
                content.GetComponent<RectTransform>().sizeDelta = new Vector2(contentWidth, 0);
                // The first slot sits at x=540, and each later slot is spaceX further along.
                posX = 540f;
                posY = -spaceY;
                selectedItem = PlayerPrefs.GetInt("StoreCurrent", 1);
                // The loops run in the order standard, social, video, regular, which fixes the
                // slot ranges used by ScaleItems, UpdateSelectedItem and OnBuyClick.
                for (int index = 0; index < ItemsManager.structure.markers.standart.Count; ++index)
                {
                    // The marker with index 0 reuses the scene's randomPrefab instead of a pooled
                    // node and sits spaceY/6 higher, at about -833 with spaceY 1000.
                    if (ItemsManager.structure.markers.standart[index].index == 0)
                    {
                        Node prefab = randomPrefab;
                        prefab.SetParent(content, false);
                        prefab.transform.localPosition = new Vector3(posX, posY + spaceY / 6, -100);
                        prefab.GetComponent<StoreItem>().Create(posX, ItemsManager.structure.markers.standart[index]);
                        prefab.Create(true);
                        posX += spaceX;
                        items.Add(prefab);
                    }
                    else
                    {
                        Node prefab = PoolsManager.GetPool<StoreItem>().Create();
                        prefab.SetParent(content, false);
                        prefab.transform.localPosition = new Vector3(posX, posY, -100);
                        prefab.GetComponent<StoreItem>().Create(posX, ItemsManager.structure.markers.standart[index]);
                        posX += spaceX;
                        items.Add(prefab);
                    }
                }
                for (int index = 0; index < ItemsManager.structure.markers.social.Count; ++index)
                {
                    Node prefab = PoolsManager.GetPool<StoreItem>().Create();
                    prefab.SetParent(content, false);
                    prefab.transform.localPosition = new Vector3(posX, posY, -100);
                    prefab.GetComponent<StoreItem>().Create(posX, ItemsManager.structure.markers.social[index]);
                    posX += spaceX;
                    items.Add(prefab);
                }
                for (int index = 0; index < ItemsManager.structure.markers.video.Count; ++index)
                {
                    Node prefab = PoolsManager.GetPool<StoreItem>().Create();
                    prefab.SetParent(content, false);
                    prefab.transform.localPosition = new Vector3(posX, posY, -100);
                    prefab.GetComponent<StoreItem>().Create(posX, ItemsManager.structure.markers.video[index]);
                    posX += spaceX;
                    items.Add(prefab);
                }
                for (int index = 0; index < ItemsManager.structure.markers.regular.Count; ++index)
                {
                    Node prefab = PoolsManager.GetPool<StoreItem>().Create();
                    prefab.SetParent(content, false);
                    prefab.transform.localPosition = new Vector3(posX, posY, -100);
                    prefab.GetComponent<StoreItem>().Create(posX, ItemsManager.structure.markers.regular[index]);
                    posX += spaceX;
                    items.Add(prefab);
                }
            }
        }
        #endregion
    }
}
