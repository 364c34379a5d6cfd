/*
 * Serializable records for one level and its word puzzles, held as plain fields so Unity can save
 * them in an asset; each class can overwrite itself from another instance by reflecting over its
 * public fields.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObroVik;
using ObroVik.WordSandwich.Data;

[Serializable]
public class PuzzleConfig
{
    public string id;
    public string word1;
    public string word;
    public string word2;
    public bool space1;
    public bool space2;
    
    public WordSpacing GetWordSpace()
    {
        // Maps the two flags to a spacing: both true gives Both, only space1 gives First, only
        // space2 gives Last, and neither gives None.
        return space1 && space2 ? WordSpacing.Both : space1 ? WordSpacing.First : space2? WordSpacing.Last : WordSpacing.None;
    }
    
    public void CopyFrom(PuzzleConfig other)
    {
        // copy the fields from the external asset to the in-code asset
        foreach (FieldInfo fieldInfo in GetType().GetFields())
        {
            fieldInfo.SetValue(this, fieldInfo.GetValue(other));
        }
    }
}

[Serializable]
public class LevelConfig
{
	public string id;
	public int unlockCost;
	public Sprite Background;
	[SerializeField] public List<PuzzleConfig> puzzles;
 
        public void CopyFrom(LevelConfig other)
    {
        // copy the fields from the external asset to the in-code asset
        foreach (FieldInfo fieldInfo in GetType().GetFields())
        {
            fieldInfo.SetValue(this, fieldInfo.GetValue(other));
        }
    }    
}
