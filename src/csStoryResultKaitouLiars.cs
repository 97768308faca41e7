/*
 * Uses csStoryResultLiars unchanged, with no members or overrides.
 */
using UnityEngine;

public class csStoryResultKaitouLiars : csStoryResultLiars
{
}
