/*
 * Shows either the unlocked ladder button or its locked variant, depending on whether the main
 * role's Level has reached CQualifyingManager's OpenLevel; the check runs again each time the
 * object is enabled.
 */
using ZaldaDor;
using UnityEngine;

public class LabberBT : MonoBehaviour
{
	private GameObject m_active;

	private GameObject m_disActive;

	private void Awake()
	{
		this.m_active = base.transform.FindChild("Btn_Laddr").gameObject;
		this.m_disActive = base.transform.FindChild("Btn_LaddrLock").gameObject;
	}

	private void OnEnable()
	{
		this.Init();
	}

	private void Init()
	{
		int openLevel = CQualifyingManager.GetInstance().OpenLevel;
		int level = IHelp.GetMainRole().GetNetProperty().GetInt("Level", 0);
		// A Level equal to OpenLevel already counts as unlocked.
		if (level >= openLevel)
		{
			this.m_active.SetActive(true);
			this.m_disActive.SetActive(false);
			return;
		}
		this.m_active.SetActive(false);
		this.m_disActive.SetActive(true);
	}
}
