/*
 * Keeps an in-memory balance for each configured currency, loaded from TTPlayerPrefs on Awake, and
 * writes every change straight back while raising OnCurrencyUpdated. The overloads without a name
 * call the named ones with the first configured currency.
 */
namespace ObroVik
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class TTCurrencyManager : MonoBehaviour
    {
        public ScriptableCurrency scriptableCurrency;

        /// <summary>
        /// Starts with an empty delegate, so raising it needs no null check even when nothing is
        /// subscribed.
        /// </summary>
        public static event Action OnCurrencyUpdated = delegate { };

        private Dictionary<string, int> Currencies = new Dictionary<string, int>();

        string firstKey = string.Empty;

        void Awake()
        {
            foreach (var c in scriptableCurrency.Currencies)
            {
                // A saved value wins over initValue, which applies only when nothing is stored
                // yet; names must be unique, because Dictionary.Add throws on a duplicate.
                Currencies.Add(c.name, TTPlayerPrefs.GetInt(c.name, c.initValue));
            }
            if (scriptableCurrency.Currencies.Count > 0)
            {
                firstKey = scriptableCurrency.Currencies[0].name;
            }
        }

        void Update()
        {
        }

        public void Save(string setup)
        {
            foreach (var key in Currencies.Keys)
            {
                TTPlayerPrefs.SetInt(key, Currencies[key]);
            }
        }

        public bool UseCurrency()
        {
            return Currencies.Count > 0;
        }

        public bool Earn(string name, int value)
        {
            if (!Currencies.ContainsKey(name))
            {
                return false;
            }
            Currencies[name] += value;
            TTPlayerPrefs.SetInt(name, Currencies[name]);
            OnCurrencyUpdated();
            return true;
        }

        public bool Pay(string name, int value)
        {
            // An unknown name or a short balance fails without changing anything: with 10 held,
            // Pay(10) leaves 0 and returns true, while Pay(11) returns false.
            if (!Currencies.ContainsKey(name) || (Currencies[name] < value))
            {
                return false;
            }
            Currencies[name] -= value;
            TTPlayerPrefs.SetInt(name, Currencies[name]);
            OnCurrencyUpdated();
            return true;
        }

        public bool CanAfford(string name, int value)
        {
            return (Currencies.ContainsKey(name) && (Currencies[name] >= value));
        }

        public int HowMuch(string name)
        {
            // -1 marks an unknown currency, which keeps it apart from a real zero balance.
            return (Currencies.ContainsKey(name) ? Currencies[name] : -1);
        }

        public bool Earn(int value)
        {
            // With no currencies configured the dictionary is empty, so these overloads find
            // nothing and return false, or -1 from HowMuch.
            return Earn(firstKey, value);
        }

        public bool Pay(int value)
        {
            return Pay(firstKey, value);
        }

        public bool CanAfford(int value)
        {
            return CanAfford(firstKey, value);
        }

        public int HowMuch()
        {
            return HowMuch(firstKey);
        }
    }
}
