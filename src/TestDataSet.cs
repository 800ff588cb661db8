/*
 * Groups the three assets a test type needs; IsValid is true only when all three are assigned.
 */
using UnityEngine;


[System.Serializable]
public sealed class TestDataSet
{
    public TestsScriptableObject testsData;
    public TestsSpritesLoadHelper spritesData;
    public TextsLoadHelper textsData;

    public bool IsValid => testsData != null && spritesData != null && textsData != null;
}
