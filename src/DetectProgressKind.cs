using UnityEngine;

/// <summary>
/// How a detect file is sold.
/// </summary>
public enum DetectProgressKind
{
	Default,
	Package,
}
