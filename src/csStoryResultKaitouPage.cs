/*
 * Derives from csStoryResultBase without adding any members or overrides.
 */
using UnityEngine;

public class csStoryResultKaitouPage : csStoryResultBase
{
}
