/*
 * Asset that maps a definition ID and an exercise number to the question and answer sprites for
 * that exercise. GetSpriteDefinition finds the first group with the ID, then the first exercise in
 * it with the number, and returns null when either is missing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// Quick class to load image test files
[CreateAssetMenu(fileName = "Sprites Helper", menuName = "ScriptableObjects/SpritesLoadHelper", order = 3)]
public class TestsSpritesLoadHelper : ScriptableObject
{
    public string SET;
    public List<SpriteArrayDefinition> spritesArrayDefintion;

    public SpritesDefinition GetSpriteDefinition(string definitionID, int exerciceID) {
        // IDs are compared with exact, case-sensitive string equality.
        SpriteArrayDefinition arrDef = spritesArrayDefintion.Find(e => e.DefinitionID == definitionID);
        if (arrDef != null) {
            SpritesDefinition exerciceDef = GetExercice(arrDef, exerciceID);
            if (exerciceDef != null) {
                return exerciceDef;
            }
        }

        return null;
    }

    /// <summary>
    /// Searches the group's exercises in order, so duplicate exerciseID values resolve to the first
    /// one.
    /// </summary>
    SpritesDefinition GetExercice(SpriteArrayDefinition arrDef, int exerciceID) {
        foreach (var def in arrDef.ExerciceDefinitions) {
            if (def.exerciseID == exerciceID) {
                return def;
            }
        }
        return null;
    }
}


[Serializable]
public class SpritesDefinition
{
    public string exercise;
    public int exerciseID;
    public Sprite[] answerSprites;
    public Sprite questionSprite;
}

[Serializable]
public class SpriteArrayDefinition
{
    public string DefinitionID;
    public SpritesDefinition[] ExerciceDefinitions;
}
