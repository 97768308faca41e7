/*
 * Adds no members to csStoryHistoryItemBase, so all of its behavior comes from the base class.
 */
using UnityEngine;

public class csStoryHistoryOnlyMessage : csStoryHistoryItemBase {
}
