/*
 * A named group of questions, matching one entry of TestContainer's JSON array.
 */
using UnityEngine;


[System.Serializable]
public class TestDefinition
{
	public string testName;
	public TestItem[] testsItems;
}
