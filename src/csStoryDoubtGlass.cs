using UnityEngine;

/// <exclude />
public class csStoryDoubtGlass : csStoryUserStatusPartsBase
{
}
