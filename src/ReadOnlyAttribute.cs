using UnityEngine;

/// <summary>
/// Inspector marker for serialized fields that are shown but not edited.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
