using UnityEngine;

/// <summary>
/// Marks a field the inspector shows but does not let the designer edit.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
