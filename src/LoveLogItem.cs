/*
 * A component with empty Start and Update callbacks, so attaching it changes nothing at run time.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;

public class LoveLogItem : MonoBehaviour
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	}
}
