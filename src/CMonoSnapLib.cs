/*
 * Starts a photo capture through the CSnapshot singleton, either from the camera or from the photo
 * library, for the main role's user id. It stores the caller's done and cancel callbacks so they
 * can be fetched or invoked later. Before each capture it asks CSystemTool to clear system memory
 * and save a virtual-memory state, then tells CPhotoManager which source was chosen.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;


public class CMonoSnapLib : MonoBehaviour
{
	CSnapshot.OnDoneCallback m_doneCallback;
	CSnapshot.OnCancelCallback m_cancelCallback;

	void Awake()
	{
	}

	public static double GetUsedMemory()
	{
		double mem = 0;
		return mem;
	}

	public CSnapshot.OnDoneCallback GetDoneCallback()
	{
		return m_doneCallback;
	}

	public CSnapshot.OnCancelCallback GetCancelCallback()
	{
		return m_cancelCallback;
	}

	public void SnapFromCamera(CSnapshot.OnDoneCallback doneCallback, CSnapshot.OnCancelCallback cancelCallback)
	{
		ZaldaDor.Framework.Plugin.CSystemTool.GetInstance().ClearSystemMemory();
		ZaldaDor.Framework.Plugin.CSystemTool.GetInstance().SaveVirtulMemState();

		// Each call replaces the callbacks stored by the previous call, so only the latest
		// request's callbacks are kept.
		m_doneCallback = doneCallback;
		m_cancelCallback = cancelCallback;

		CPhotoManager.GetInstance().SetCurChooseCamera(true);
		CSnapshot.GetInstance().SnapFromCamera(ZaldaDor.IHelp.GetMainRole().GetUserId());
	}

	public void SnapFromPhotoLib(CSnapshot.OnDoneCallback doneCallback, CSnapshot.OnCancelCallback cancelCallback)
	{
		ZaldaDor.Framework.Plugin.CSystemTool.GetInstance().ClearSystemMemory();
		ZaldaDor.Framework.Plugin.CSystemTool.GetInstance().SaveVirtulMemState();

		m_doneCallback = doneCallback;
		m_cancelCallback = cancelCallback;

		CPhotoManager.GetInstance().SetCurChooseCamera(false);
		CSnapshot.GetInstance().SnapFromPhotoLib( ZaldaDor.IHelp.GetMainRole().GetUserId());
	}

	/// <summary>
	/// Forwards the result path to the callback stored by the latest SnapFrom call; when no
	/// callback is set the result is dropped.
	/// </summary>
	private void SnapDone(string path)
	{
		if (null != m_doneCallback)
		{
			m_doneCallback(path);
		}
	}
	private void SnapCancel(string resultCode)
	{
		if (null != m_cancelCallback)
		{
			m_cancelCallback(resultCode);
		}
	}

	/// <summary>
	/// Hands the crop of the image at path to the rectangle rt to CSnapshot and returns its success
	/// flag.
	/// </summary>
	public static bool ClipPhoto(string path, Rect rt)
	{
		return CSnapshot.GetInstance().ClipImage(path, rt);
	}
}
