/*
 * Exposes scene role lookups, by index or by GameObject, to callers that cannot reference the
 * scene types, returning results as object and null when nothing is found. TryGetBoneTransform
 * climbs to the role root and resolves its scene object. It returns that object's own transform
 * for base objects, and otherwise the named child bone.
 */
using UnityEngine;
using UnityEngine.Scripting;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;

/// <summary>
/// 获取人物代理类，原因：客户端Package目录下不能用
/// </summary>
[Preserve]
public static class CSceneFuncAdapter
{
    public static object GetRole(int index)
    {
        var roleObj = IHelp.GetSceneManager().GetRoleObj(index);
        if (null == roleObj)
        {
            return null;
        }
        // Both branches return the same instance typed as object, so callers must cast it to
        // ISceneRole themselves.
        var sceneRole = roleObj as ISceneRole;
        if(null != sceneRole)
        {
            return sceneRole;
        }
        else
        {
            return roleObj;
        }
    }

    public static Transform GetRoleRoot(Transform item)
    {
        return CSceneService.GetRoleRoot(item);
    }

    public static object FindGameObj(GameObject gameObj)
    {
        var roleObj = IHelp.GetSceneManager().FindGameObj(gameObj);
        if (null == roleObj)
        {
            return null;
        }
        var sceneRole = roleObj as ISceneRole;
        if(null != sceneRole)
        {
            return sceneRole;
        }
        else
        {
            return roleObj;
        }
    }

    /// <summary>
    /// 尝试获取指定游戏对象的骨骼对象
    /// </summary>
    /// <param name="transVal">查找的对象</param>
    /// <param name="boneName">骨骼名称</param>
    public static Transform TryGetBoneTransform(Transform transVal, string boneName)
    {
        Transform roleRoot = CSceneService.GetRoleRoot(transVal);
        if (null == roleRoot)
        {
            return null;
        }
        var sceneObj = IHelp.GetSceneManager().FindGameObj(roleRoot.gameObject);
        if (null == sceneObj)
        {
            return null;
        }
        // For base scene objects boneName is ignored and the object's own transform is returned.
        if (enumSceneObjType.SCENE_OBJ_BASE == sceneObj.GetObjType())
        {
            return sceneObj.GetTransform();
        }

        // These receive whatever GetChildBoneTrans writes through ref, and the values are then
        // discarded.
        Vector3 vecScale = new Vector3();
        Quaternion myQua = new Quaternion();
        return sceneObj.GetChildBoneTrans(boneName, ref vecScale, ref myQua);
    }
}
