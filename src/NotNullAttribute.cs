using System;

/// <summary>
/// Marks a serialized reference that must be set in the scene.
/// </summary>
public class NotNullAttribute : Attribute
{
}
