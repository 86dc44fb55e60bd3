/*
 * Empty component with no fields or behavior of its own.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

public class ScenePersonalSendItem : MonoBehaviour 
{
}
