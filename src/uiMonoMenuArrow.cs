/*
 * Returns the path at a given index of a path list, or an empty string when the index is out of
 * range.
 */
using UnityEngine;
using System.Collections.Generic;
public class uiMonoMenuArrow : MonoBehaviour {
    
    public void OnPageInit(List<string> pathSet)
    {
    }
	
    private string _GetUIResPath(int index, List<string> pathSet)
    {
        if (index < 0 || index >= pathSet.Count)
        {
            return "";
        }
        
        return pathSet[index];
    }
}
