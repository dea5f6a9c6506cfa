using UnityEngine;

public static class Extensions
{
	/// <summary>
	/// Depth-first search of the descendants of target (inactive ones included) for the first
	/// Transform called name; null when there is none. The target itself is not matched.
	/// </summary>
	public static Transform Search(this Transform target, string name)
	{
		foreach (Transform child in target)
		{
			if (child.name == name)
				return child;
			Transform found = Search(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
