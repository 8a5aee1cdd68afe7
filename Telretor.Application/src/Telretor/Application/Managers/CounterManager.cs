/*
 * Holds score and currency in one static struct and saves the best score and the currency through
 * Storage. Menu and Reset events reload both saved values and zero the current score. Finish and
 * Lose events save them. The score and currency methods raise change events so listeners can
 * refresh.
 */
using Telretor.Application.Entities;
using Telretor.Application;
using Math = System.Math;
using static ApplicationSettings;

namespace Telretor.Application.Managers
{
    public static class CounterManager
    {
        public static Values values;

        public static void Initialize()
        {
            Subscribe();
        }

        public static void Subscribe()
        {
            EventsManager.Reset += OnReset;
            EventsManager.Menu += OnMenu;
            EventsManager.Finish += OnFinish;
            EventsManager.Lose += OnLose;
        }

        public static void Unsubscribe() { }

        static void OnMenu()
        {
            OnReset();
        }

        static void OnLose()
        {
            OnSave();
        }

        static void OnFinish()
        {
            OnSave();
        }

        static void OnReset()
        {
            Reset();
        }

        static void OnSave()
        {
            Save();
        }

        static void Reset()
        {
            values.score.update = false;
            values.score.current = 0;
            // Reloading from Storage discards any currency change that was not yet saved.
            values.score.best = Storage.GetInt("values.score.best");
            values.currency = Storage.GetInt("values.currency");
            EventsManager.OnCurrencyChange();
        }

        public static void Save()
        {
            Storage.SetInt("values.score.best", values.score.best);
            Storage.SetInt("values.currency", values.currency);
            Storage.Save();
        }

        public static void AddScore(int value = 1)
        {
            values.score.current += value;
            
            // update marks the first time in a run that current beats best. For example, with best
            // 10 and current 10, AddScore() makes current 11, sets update and raises best to 11;
            // later adds leave update true.
            if (!values.score.update)
            {
                if (values.score.current > values.score.best)
                {
                    values.score.update = true;
                }
            }

            // best only ever moves up with current.
            values.score.best = Math.Max(values.score.current, values.score.best);
            EventsManager.OnScoreAdd();
        }

        public static void AddCurrency(int value = 1)
        {
            values.currency += value;
            EventsManager.OnCurrencyChange();
        }

        public static void RemoveCurrency(int value = 1)
        {
            // Unlike AddCurrency, a spend is saved at once; no floor is checked, so currency can
            // go below zero.
            values.currency -= value;
            EventsManager.OnCurrencyChange();
            OnSave();
        }

        public struct Score
        {
            public int current;
            public int required;
            public int best;
            public bool update;
        }

        public struct Values
        {
            public Score score;
            public int currency;
            public int previousPassedLevel;
        }
    }
}
