using UnityEngine;

/// <summary>
/// Base of the test screens drawn with OnGUI: lays their buttons out in one column.
/// </summary>
public class MonoBehaviourGUI : MonoBehaviour
{
	protected void beginColumn()
	{
		GUILayout.BeginVertical();
	}

	protected void endColumn()
	{
		GUILayout.EndVertical();
	}
}
