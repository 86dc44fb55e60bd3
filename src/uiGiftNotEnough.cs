/*
 * Exposes three public labels for Unity to assign; Start does nothing.
 */
using UnityEngine;
using ZaldaDor;

public class uiGiftNotEnough : MonoBehaviour
{
    public UILabel label;
    public UILabel m_SendLabel;
    public UILabel m_NumName;
	// Use this for initialization
	void Start () {
	
	}
}
