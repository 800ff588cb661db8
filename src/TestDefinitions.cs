using System;
using UnityEngine;


// Classes that must match the JSON file
[Serializable]
public class TestContainer
{
	/// <summary>
	/// The field name must match the key in the JSON file.
	/// </summary>
	public TestDefinition[] _array;
}

/// <summary>
/// One JSON question with its answer strings.
/// </summary>
[Serializable]
public class TestItem
{
	public int testID;
	public string question;
	public string[] answers;
}
