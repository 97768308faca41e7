/*
 * Declares a scene component with no members of its own, so it behaves exactly as csSceneBase.
 */
using UnityEngine;

public class csLogin : csSceneBase
{
}
