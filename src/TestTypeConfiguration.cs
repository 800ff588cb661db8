/*
 * Links a TestType to its panel and data; GetData returns newData when isNewBook is true and
 * legacyData otherwise.
 */
using System;
using UnityEngine;


[Serializable]
public sealed class TestTypeConfiguration
{
    public TestType type;
    public UITestScreen panelPrefab;
    public TestDataSet legacyData;
    public TestDataSet newData;

    public TestDataSet GetData(bool isNewBook) => isNewBook ? newData : legacyData;
}
