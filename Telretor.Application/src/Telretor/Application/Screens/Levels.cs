/*
 * Level-select screen. Each time it opens it remembers where Return should lead, refreshes the
 * coin label and rebuilds a three-column grid of pooled Level cells, one per level in
 * LevelsManager.structure. It hides on the Tutorial and SpineScreen events.
 */
using System.Collections.Generic;
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class Levels : Screen
    {
        public Text coinText;
        public Node content;
        public float contentHeight;
        
        private float posX;
        private float posY;
        private float spaceY = 300;
        private float spaceX = 280;
        
        private List<Node> elements;
        
        /// <summary>
        /// Return target. It is left unchanged when the screen is reached from GIFT, so Return goes
        /// back to the state before the gift.
        /// </summary>
        private StatesManager.State state;
        
        public override void Subscribe()
        {
            EventsManager.Levels              += Show;
            EventsManager.CurrencyChange      += OnCurrencyChange;
            EventsManager.Tutorial            += Hide;
            EventsManager.SpineScreen         += HideScreen;
        }

        public override void Unsubscribe()
        {
        }

        void HideScreen(int index)
        {
            Hide();
        }
        
        void OnCurrencyChange()
        {
            coinText.SetData(CounterManager.values.currency);
        }
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            if (StatesManager.previousState != StatesManager.State.GIFT)
            {
                state = StatesManager.previousState;
            }

            coinText.SetData(CounterManager.values.currency);
            
            CreateContent();
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        public void OnReturnClick()
        {
            StatesManager.ChangeState(state);
            Hide();
        }

        void CreateContent()
        {
            PoolsManager.GetPool<Level>().Clear();
            
            content.transform.localPosition = new Vector3(0,0,0);
            
            // Integer division plus one row, so 10 levels give (3+1)*300 = 1200, and 9 levels also
            // give 1200.
            contentHeight = ((LevelsManager.structure.levels.Count/3)+1) * spaceY;
            content.GetComponent<RectTransform>().sizeDelta = new Vector2(0,contentHeight);
            
            posX = 160;
            // The first cell is at (160, -170), that is 0 - 150 - 20.
            posY = 0 - spaceY/2 - 20;
            
            for (int i = 0; i < LevelsManager.structure.levels.Count; ++i)
            {
                Node obj = PoolsManager.GetPool<Level>().Create();
                obj.SetParent(content,false);
                obj.transform.localPosition = new Vector3(posX,posY,0);
                
                obj.GetComponent<Level>().CreateLevel(LevelsManager.structure.levels[i]);
                
                posX += spaceX;
                // After every third cell the column goes back to 160 and the row moves down 300.
                // Columns are at 160, 440 and 720, and the second row is at -470.
                if ((i+1) % 3 == 0)
                {
                    posX = 160;
                    posY -= spaceY;
                }
                
            }
        }
    }
}
