/*
 * Asset that lists each currency by name with its initial value; the list starts empty instead of
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CurrencyData", menuName = "ObroVik/Currency Data", order = 1)]
public class ScriptableCurrency : ScriptableObject
{
    [SerializeField]
    public List<ScriptableCurrencyType> Currencies = new List<ScriptableCurrencyType>();
}

[Serializable]
public class ScriptableCurrencyType
{
    public string name;
    public int initValue;
}
