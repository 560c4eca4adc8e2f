using UnityEngine;

/// <summary>
/// Put this attribute before serialized field which are required in runtime
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class UIRequiredAttribute : PropertyAttribute
{
}
