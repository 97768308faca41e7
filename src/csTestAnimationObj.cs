/*
 * Adds no members to csStoryAnimationObjBase, so all of its behavior comes from the base class.
 */
using UnityEngine;

public class csTestAnimationObj : csStoryAnimationObjBase {
}
