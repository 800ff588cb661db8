using UnityEngine;


[System.Serializable]
public class TestDefinition
{
	/// <summary>
	/// Shape of one named test in the JSON file.
	/// </summary>
	public string testName;
	public TestItem[] testsItems;
}
