/*
 * On Start, puts the toggle into the nearest ToggleGroup found by walking up its ancestors, or
 * null if none is found. The search starts at the parent, so a group on the toggle's own object is
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class SetToggleGroupFromAncestors : MonoBehaviour
{
	void Start()
	{
		var toggle = GetComponent<Toggle>();
		toggle.group = GetToggleGroupForToggle(toggle.transform.parent);
	}

	public ToggleGroup GetToggleGroupForToggle(Transform parent)
	{
		if(parent != null)
		{
			var group = parent.GetComponent<ToggleGroup>();
			if (group != null)
				return group;
			return GetToggleGroupForToggle(parent.transform.parent);
		}
		return null;
	}
}
