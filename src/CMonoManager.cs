/*
 * Keeps a static registry of script-style objects that implement IMonoBase, keyed by MonoID, and
 * drives their Update and LateUpdate calls from outside Unity's own component loop. Create builds
 * an instance by class name, names it and runs its OnInitMono and Awake steps. The instance only
 * joins the registry when OnAlive is called, and only then can FindMono, SetActive and the frame
 * loops reach it. AddFrame puts its ID into the update or late-update set. OnUpdate and
 * OnLateUpdate then look up each ID in the registry and call the matching method on instances that
 * are active.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;

/// <summary>
/// mono 生命周期管理
/// </summary>
/// <remarks>
/// FInd get alive mono
/// </remarks>

public static class CMonoManager
{

    /// <summary>
    /// Registry of live instances keyed by MonoID. Every lookup, SetActive call and frame loop
    /// reads from here.
    /// </summary>
    static Dictionary<int, IMonoBase> s_arrayMonoAll = new Dictionary<int, IMonoBase>();

    /// <summary>
    /// The frame sets hold MonoIDs, not objects, so each ID is resolved through the registry on
    /// every frame.
    /// </summary>
    static CBetterSet<int> s_frameUpdate = new CBetterSet<int>();
    static CBetterSet<int> s_frameLateUpdate = new CBetterSet<int>();

    /// <summary>
    /// Maps an EMonoFrame constant to its ID set. Any other value gives null, so AddFrame and
    /// RemoveFrame then do nothing and fire no callback.
    /// </summary>
    static CBetterSet<int> GetFrame(int frame)
    {
        CBetterSet<int> frameData = null;
        switch (frame)
        {
            case EMonoFrame.F_UPDATE:
                frameData = s_frameUpdate;
                break;
            case EMonoFrame.F_LATE_UPDATE:
                frameData = s_frameLateUpdate;
                break;
            default:
                break;
        }
        return frameData;
    }
    
    public static void InitAll()
    {

    }

    public static IMonoBase Create(string monoName)
    {
        return Create(monoName, null);
    }

    /// <summary>
    /// The instance comes from the module manager by name. A null result returns null. A result
    /// that does not implement IMonoBase throws on the cast, which is caught and also gives null.
    /// The new instance is not registered here.
    /// </summary>
    public static IMonoBase Create(string monoName, GameObject go)
    {
        //create mono instance by name via reflect
        object val = CModuleManager.GetInstance().CreateInstance(monoName);

        IMonoBase monoVal = null;
        try
        {
            monoVal = (IMonoBase)val;
            if (null == monoVal)
            {
                return null;
            }
        }
        catch
        {
            return null;
        }
        // ClassName is set before OnInitMono and Awake run, so those steps already see it, and the
        // name-based FindMono can match it later.
        monoVal.ClassName = monoName;

        monoVal.OnInitMono(go);
        monoVal.Awake();
        return monoVal;
    }

    /// <summary>
    /// A null argument is ignored. Otherwise OnDestroy runs before the ID is taken out of the
    /// registry.
    /// </summary>
    public static void Delete(IMonoBase monoVal)
    {
        if (null != monoVal)
        {
            monoVal.OnDestroy();
            s_arrayMonoAll.Remove(monoVal.MonoID);
        }
    }

    public static void DeleteAll()
    {
        // The frame sets are emptied first, and then every registered instance gets
        // OnRemoveFrameAll and OnDestroy before the registry is cleared.
        s_frameUpdate.Clear();
        s_frameLateUpdate.Clear();
        foreach(KeyValuePair<int, IMonoBase> val in s_arrayMonoAll)
        {
            val.Value.OnRemoveFrameAll();

            val.Value.OnDestroy();
        }
        s_arrayMonoAll.Clear();

    }

    /// <summary>
    /// Linear scan that returns the first registered instance on exactly this transform whose
    /// ClassName equals monoName under a case-sensitive string.Compare. A null transform or an
    /// empty name returns null.
    /// </summary>
    public static IMonoBase FindMono(Transform trans, string monoName)
    {
        if (null == trans || string.IsNullOrEmpty(monoName))
            return null;

        IMonoBase temp = null;
        foreach (KeyValuePair<int, IMonoBase> val in s_arrayMonoAll)
        {
            temp = val.Value;
            if (trans == temp.transform && 0 == string.Compare(monoName, temp.ClassName))
                return temp;
        }

		return null;
    }

    /// <summary>
    /// Same scan as above without the name check, so the first instance found on the transform is
    /// returned.
    /// </summary>
    public static IMonoBase FindMono(Transform trans)
    {
		if(null == trans)
		{
			return null;
		}

        IMonoBase temp = null;
        foreach (KeyValuePair<int, IMonoBase> val in s_arrayMonoAll)
        {
            temp = val.Value;
            if (trans == temp.transform)
                return temp;
        }
        return null;
    }

    public static IMonoBase FindMono(int monoID)
    {
        IMonoBase val = null;

        if (s_arrayMonoAll.TryGetValue(monoID, out val))
        {
            return val;
        }

        return null;
    }

    /// <summary>
    /// Dictionary.Add throws if the MonoID is already registered, so each instance must come alive
    /// only once.
    /// </summary>
    public static void OnAlive(IMonoBase monoVal)
    {
        s_arrayMonoAll.Add(monoVal.MonoID, monoVal);
    }


    public static void SetActive(GameObject go, bool active)
    {
        Transform trans = null != go ? go.transform : null;
        SetActive(trans, active);
    }
    /// <summary>
    /// The GameObject is switched first. After that, every registered instance whose transform is
    /// exactly this one gets OnPageShow or OnPageHide, not only the first match.
    /// </summary>
    public static void SetActive(Transform trans, bool active)
    {
        if (null == trans)
            return;

        trans.gameObject.SetActive(active);

        IMonoBase temp = null;
        foreach (KeyValuePair<int, IMonoBase> val in s_arrayMonoAll)
        {
            temp = val.Value;
            if (trans == temp.transform)
            {
                if(active)
                    temp.OnPageShow();
                else
                    temp.OnPageHide();
            }
        }
    }
    public static void AddFrame(int frame, IMonoBase monoVal)
    {
        CBetterSet<int> arrayFrame = GetFrame(frame);
        if (null != arrayFrame)
        {
            arrayFrame.Add(monoVal.MonoID);
            monoVal.OnAddFrame(frame);
        }
    }

    public static void RemoveFrame(int frame, IMonoBase monoVal)
    {
        CBetterSet<int> arrayFrame = GetFrame(frame);
        if (null != arrayFrame)
        {
            arrayFrame.Remove(monoVal.MonoID);
            monoVal.OnRemoveFrame(frame);
        }
    }

    /// <summary>
    /// Instances stay in the set while inactive. Their Active flag is checked on every call, and
    /// they are skipped while it is false.
    /// </summary>
    public static void OnUpdate()
    {
        IMonoBase temp = null;
        s_frameUpdate.Foreach((int monoID)=>
            {
                temp = FindMono(monoID);
                if (temp.Active)
                {
                    temp.Update();
                }
            });
    }

    public static void OnLateUpdate()
    {
        IMonoBase temp = null;
        s_frameLateUpdate.Foreach((int monoID) =>
        {
            temp = FindMono(monoID);
            if (temp.Active)
            {
                temp.LateUpdate();
            }
        });
    }
};
