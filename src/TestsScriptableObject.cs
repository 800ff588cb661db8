/*
 * Asset that holds tests keyed by string ID, each an array of questions with their answers.
 * GetTest and CurrentCapTestsCount look up an ID, and when it is missing they log an error and
 * return null or 0. LoadFromJson rebuilds the whole list from JSON.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


[CreateAssetMenu(fileName ="Data", menuName = "ScriptableObjects/SpawnManagerScriptableObject", order = 1)]
public class TestsScriptableObject : ScriptableObject
{
    public List<VisualTest> tests = new List<VisualTest>();

    public VisualTestDefinition GetTest(string testID, int testIndex) {
        // Find returns the first non-null test with that ID, so duplicate IDs resolve to the
        // earliest entry.
        VisualTest visTest = tests?.Find(e => e != null && e.ID == testID);
        // For a test with 5 questions, indexes 0 to 4 return a definition, while 5 or -1 logs an
        // error and returns null.
        if (visTest?.testsDefinitions == null || testIndex < 0 || testIndex >= visTest.testsDefinitions.Length) {
            Debug.LogError($"Test data is missing or invalid. ID: '{testID}', index: {testIndex}.", this);
            return null;
        }

        return visTest.testsDefinitions[testIndex];
    }

    public int CurrentCapTestsCount(string testID) {
        VisualTest visTest = tests?.Find(e => e != null && e.ID == testID);
        if (visTest?.testsDefinitions == null) {
            Debug.LogError($"Test data is missing for ID '{testID}'.", this);
            return 0;
        }

        return visTest.testsDefinitions.Length;
    }

    /// <summary>
    /// Fills tests from JSON text in the TestContainer shape: each testName becomes an ID and its
    /// testsItems the questions.
    /// </summary>
    public void LoadFromJson(string json) {
        TestContainer container = JsonUtility.FromJson<TestContainer>(json);
        // The old list is replaced rather than merged, and each TestItem is copied field by field
        // into a new VisualTestDefinition.
        tests = new List<VisualTest>();
        foreach (TestDefinition definition in container._array) {
            VisualTestDefinition[] questions = new VisualTestDefinition[definition.testsItems.Length];
            for (int i = 0; i < questions.Length; i++) {
                TestItem item = definition.testsItems[i];
                questions[i] = new VisualTestDefinition { testID = item.testID, question = item.question, answers = item.answers };
            }
            tests.Add(new VisualTest { ID = definition.testName, testsDefinitions = questions });
        }
    }
}


[Serializable]
public class VisualTest
{
    public string ID;
    public VisualTestDefinition[] testsDefinitions;
}

[Serializable]
public class VisualTestDefinition
{
    public int testID;
    public string question;
    public string[] answers;
}
