/*
 * Asset with a list of text sprites; Cls2_MainController passes it to the reading screen and the
 * spawned test panel.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

// Quick class to load text files
[CreateAssetMenu(fileName = "Texts", menuName = "ScriptableObjects/TextsScriptableObject", order = 2)]
public class TextsLoadHelper : ScriptableObject
{
    public List<Texts> allTexts;
}


[Serializable]
public class Texts {
    public Sprite textSprite;
}
