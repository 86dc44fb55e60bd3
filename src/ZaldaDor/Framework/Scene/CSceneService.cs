/*
 * Owns the objects of the current scene: the scene model, the main role, and separate lists of
 * other roles, props and NPCs. The service registers itself with CRoot when it is constructed.
 * CreateGameObj is the factory that builds each kind of object, adds it to the matching holder and
 * attaches it as a child. GetSceneObj and GetMainRole create the scene and the main role on first
 * access. Lookups by user ID, GameObject, name or index search these holders in a fixed order and
 * return the first match, and the Destroy methods tear the lists down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Scene
{
    public class CSceneService : ILogicBase
    {
        public CSceneService()
        {
            this.m_Scene = null;
            this.m_MainRole = null;
            this.m_SceneID = -1;
            this.m_RoleNum = 0;
            this.m_laborNum = 0;
            this.m_SceneObjArrayRole = new List<ISceneBaseObj>();
            this.m_SceneObjArrayProp = new List<CScenePropModel>();
            this.m_SceneNpcList = new List<ISceneNpcBase>();

            CRoot.GetInstance().AddChild(this);
        }

        /// <summary>
        /// Walks parent links up to the top of the hierarchy; returns null only when the input is
        /// null.
        /// </summary>
        public static Transform GetRoot(Transform objTrans)
        {
            Transform target = objTrans;
            while (null != target && null!=target.parent)
            {
                target = target.parent;
            }
            return target;
        }

        /// <summary>
        /// Returns the nearest transform, starting at objTrans itself and moving up, that has a
        /// direct child named "Bip01" (Transform.Find with a plain name looks only at direct
        /// children); returns null if no ancestor has one.
        /// </summary>
        public static Transform GetRoleRoot(Transform objTrans)
        {
            Transform target = objTrans;
            Transform boneRoot = null;
            while (null != target)
            {
                boneRoot = target.Find("Bip01");
                if (null != boneRoot)
                {
                    return target;
                }
                target = target.parent;
            }
            return null;
        }

        /// <summary>
        /// Looks up the stage marker under the scene, e.g. index 2 finds "stagePos/pos2"; returns
        /// null if there is no scene yet or no such marker. It reads m_Scene directly, so unlike
        /// GetSceneObj it never creates the scene.
        /// </summary>
        public Transform GetScenePointTrans(int posIndex)
        {
            Transform sceneTrans = (m_Scene != null) ? m_Scene.GetTransform() : null;
            return ((null != sceneTrans) ? sceneTrans.Find("stagePos/pos" + posIndex.ToString()) : null);
        }

        public int GetSceneID()
        {
            return this.m_SceneID;
        }

        /// <summary>
        /// Storing the ID in the scene's user property goes through GetSceneUserProperty, which
        /// creates the scene object if none exists yet.
        /// </summary>
        public void SetSceneID(int ID)
        {
            this.m_SceneID = ID;
            CDataProperty cs = this.GetSceneUserProperty();
            if (cs != null)
            {
                cs.Add("SceneID", ID);
            }
        }

        public void SetRoleNum(int Num)
        {
            this.m_RoleNum = Num;
        }

        public void SetLaborNum(int Num)
        {
            this.m_laborNum = Num;
        }

        /// <summary>
        /// Counts down on every call and reports whether calls remain: after SetLaborNum(3) the
        /// calls return true, true, false, and false from then on as the count goes negative.
        /// </summary>
        public bool m_laborNeedJudge()
        {
            this.m_laborNum--;
            if (this.m_laborNum <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Names are compared exactly. Leaving "stage" notifies the main role only if it already
        /// exists, and leaving "personal" removes the NPCs through the scene manager.
        /// </summary>
        public void BeforeChangeScene(string old, string Newname)
        {
            if (((old != null) && (old.CompareTo("stage") == 0)) && (this.m_MainRole != null))
            {
                this.m_MainRole.OnChangeScene(old, Newname);
            }
            if ((old != null) && (old.CompareTo("personal") == 0))
            {
                IHelp.GetSceneManager().DestroyNpc();
            }
        }

        /// <summary>
        /// The main role, when present, counts as one extra role ahead of the list.
        /// </summary>
        public int GetRoleNum()
        {
            int mainRoleCount = (this.m_MainRole != null) ? 1 : 0;
            return (this.m_SceneObjArrayRole.Count + mainRoleCount);
        }

        /// <summary>
        /// Index 0 means the main role when there is one, and the list is then shifted by one, so
        /// index 1 returns list entry 0; without a main role, index 0 is list entry 0. Out-of-range
        /// indexes return null.
        /// </summary>
        public ISceneBaseObj GetRoleObj(int nIndex)
        {
            int listIndex = nIndex;
            if (this.m_MainRole != null)
            {
                if (nIndex == 0)
                {
                    return this.m_MainRole;
                }
                listIndex = nIndex - 1;
            }
            if ((0 <= listIndex) && (this.m_SceneObjArrayRole.Count > listIndex))
            {
                return this.m_SceneObjArrayRole[listIndex];
            }
            return null;
        }

        /// <summary>
        /// Null list entries are skipped rather than counted.
        /// </summary>
        public int GetRoleReadyNum()
        {
            int readyCount = 0;
            if ((this.m_MainRole != null) && this.m_MainRole.IsReady())
            {
                readyCount++;
            }
            for (int i = 0; i < this.m_SceneObjArrayRole.Count; i++)
            {
                if ((this.m_SceneObjArrayRole[i] != null) && this.m_SceneObjArrayRole[i].IsReady())
                {
                    readyCount++;
                }
            }
            return readyCount;
        }

        public int GetRoleValidNum()
        {
            int validCount = 0;
            if ((this.m_MainRole != null) && this.m_MainRole.IsValid())
            {
                validCount++;
            }
            for (int i = 0; i < this.m_SceneObjArrayRole.Count; i++)
            {
                if ((this.m_SceneObjArrayRole[i] != null) && this.m_SceneObjArrayRole[i].IsValid())
                {
                    validCount++;
                }
            }
            return validCount;
        }

        /// <summary>
        /// Goes through GetSceneObj, so calling it creates the scene object if none exists.
        /// </summary>
        public CProperty GetSceneNetProperty()
        {
            CSceneModelObj sj = this.GetSceneObj();
            if (sj == null)
            {
                return null;
            }
            return sj.GetNetProperty();
        }

        /// <summary>
        /// Creates the scene the same way as GetSceneNetProperty, but returns the scene's user
        /// property.
        /// </summary>
        public CDataProperty GetSceneUserProperty()
        {
            CSceneModelObj sj = this.GetSceneObj();
            if (sj == null)
            {
                return null;
            }
            return sj.GetUserProperty();
        }

        protected override void OnPaintEnd()
        {
            CImageHelp.Flush();
        }

        /// <summary>
        /// Runs the post-animation step for the main role and for each enabled entry in the role
        /// list; props and NPCs are not visited.
        /// </summary>
        public void OnAfterUpdate()
        {
            if (this.m_MainRole != null)
            {
                this.m_MainRole.OnAfterAnimUpdate();
            }
            for (int i = 0; i < this.m_SceneObjArrayRole.Count; i++)
            {
                if (this.m_SceneObjArrayRole[i].IsEnable())
                {
                    this.m_SceneObjArrayRole[i].OnAfterAnimUpdate();
                }
            }
        }

        /// <summary>
        /// Before creating anything, an existing object is reused: the current scene for the scene
        /// type, otherwise any object found by name, which is renamed and returned. The name lookup
        /// also wraps an active Unity GameObject of that name as a plain ISceneBaseObj in the role
        /// list, so it can return that wrapper instead of an object of the requested type.
        /// </summary>
        public ISceneBaseObj CreateGameObj(string strName, enumSceneObjType type)
        {
            ISceneBaseObj EntityObj = null;
            if (type == enumSceneObjType.SCENE_OBJ_SCENE)
            {
                EntityObj = this.m_Scene;
            }
            else
            {
                EntityObj = this.FindGameObj(strName);
            }
            if (EntityObj != null)
            {
                EntityObj.SetName(strName);
                return EntityObj;
            }

            // An existing main role is returned without being renamed.
            if (enumSceneObjType.SCENE_OBJ_MAIN_ROLE == type)
            {
                if (this.m_MainRole != null)
                {
                    return this.m_MainRole;
                }
                this.m_MainRole = new CMainRole();
                EntityObj = this.m_MainRole;
            }
            else if (enumSceneObjType.SCENE_OBJ_SCENE == type)
            {
                this.m_Scene = new CSceneModelObj();
                EntityObj = this.m_Scene;
            }
            else if (enumSceneObjType.SCENE_OBJ_BASE == type)
            {
                // Base objects and roles share one list, which is why FindRoleByUserID checks each
                // entry's type.
                EntityObj = new ISceneBaseObj();
                this.m_SceneObjArrayRole.Add(EntityObj);
            }
            else if (enumSceneObjType.SCENE_OBJ_ROLE == type)
            {
                EntityObj = new ISceneRole();
                this.m_SceneObjArrayRole.Add(EntityObj);
            }
            else if (enumSceneObjType.SCENE_OBJ_ITEM_MISC == type)
            {
                CScenePropModel csp = new CScenePropModel();
                EntityObj = csp;
                this.m_SceneObjArrayProp.Add(csp);
            }
            else if (enumSceneObjType.SCENE_OBJ_PET == type)
            {
                CPetModel cpm = new CPetModel();
                EntityObj = cpm;
                this.m_SceneNpcList.Add(cpm);
            }
            else
            {
                // Unknown types create nothing and return null.
                IHelp.GetLogManager().LogAuto("[Error]: Unknow Scene AddObj Type => " + type.ToString());
                EntityObj = null;
                return null;
            }
            // Each new object is initialised, named and registered as a child of this service, in
            // that order.
            EntityObj.OnCreate();
            EntityObj.SetName(strName);
            this.AddChild(EntityObj);
            return EntityObj;
        }


        /// <summary>
        /// Creates the main role under the name "mainRole" on the first call and returns the same
        /// object afterwards.
        /// </summary>
        public CMainRole GetMainRole()
        {
            if (this.m_MainRole == null)
            {
                this.LoadMainRole();
            }
            return this.m_MainRole;
        }

        /// <summary>
        /// Creates the scene object named "scene" on the first call; after DestroyScene, the next
        /// call makes a new one.
        /// </summary>
        public CSceneModelObj GetSceneObj()
        {
            if (this.m_Scene == null)
            {
                this.LoadScene();
            }
            return this.m_Scene;
        }

        /// <summary>
        /// Searches the main role, the role list, the props and the NPCs in that order, and returns
        /// the first object with that user ID, or null.
        /// </summary>
        public ISceneBaseObj GetSceneBaseObj(long userID)
        {
            if ((this.m_MainRole != null) && (userID == this.m_MainRole.GetUserId()))
            {
                return this.m_MainRole;
            }
            ISceneBaseObj roleObj = this.m_SceneObjArrayRole.Find(delegate(ISceneBaseObj curItem)
            {
                return curItem.GetUserId() == userID;
            });
            if(roleObj != null)
            {
                return roleObj;
            }

            ISceneBaseObj propObj = this.m_SceneObjArrayProp.Find(delegate(CScenePropModel curItem)
            {
                return curItem.GetUserId() == userID;
            });
            if(propObj != null)
            {
                return propObj;
            }

            ISceneBaseObj npcObj = this.m_SceneNpcList.Find(delegate(ISceneNpcBase curItem)
            {
                return curItem.GetUserId() == userID;
            });
            if(npcObj != null)
            {
                return npcObj;
            }

            return null;
        }
		
		/// <summary>
		/// Re-enables every NPC and clears its submitted flag without recreating it.
		/// </summary>
		public void ReloadAllNpc()
		{
			for(int i = 0; i < m_SceneNpcList.Count; ++i)
			{
				m_SceneNpcList[i].SetEnable(true);
                m_SceneNpcList[i].IsSubmitAlready = false;
			}
		}

        /// <summary>
        /// For roles this uses the same main-role-first indexing as GetRoleObj; for pets it indexes
        /// the NPC list directly; any other type returns null.
        /// </summary>
        public ISceneBaseObj GetSceneBaseObj(int index, enumSceneObjType objType)
        {
            ISceneBaseObj EntityObj = null;
			int nTemp = 0;
            switch (objType)
            {
                case enumSceneObjType.SCENE_OBJ_ROLE:
                    nTemp = index;
                    if (this.m_MainRole != null)
                    {
                        if (index == 0)
                        {
                            return this.m_MainRole;
                        }
                        nTemp = index - 1;
                    }
                    if ((0 <= nTemp) && (this.m_SceneObjArrayRole.Count > nTemp))
                    {
                        EntityObj = this.m_SceneObjArrayRole[nTemp];
                    }
                    break;
                case enumSceneObjType.SCENE_OBJ_PET:
                    if (index >= 0 && index < this.m_SceneNpcList.Count)
                    {
                        EntityObj = this.m_SceneNpcList[index];
                    }
                    break;
                default:
                    break;
            }

            return EntityObj;
        }

        /// <summary>
        /// Matches on the GameObject behind each object's transform, checking the main role, roles,
        /// props, NPCs and finally the scene; objects without a transform are skipped.
        /// </summary>
        public ISceneBaseObj FindGameObj(GameObject obj)
        {
            if (null == obj)
            {
                return null;
            }
            if ((this.m_MainRole != null) && (null != m_MainRole.GetTransform()) && ((this.m_MainRole.GetTransform()).gameObject == obj))
            {
                return this.m_MainRole;
            }
            for (int i = 0; i < this.m_SceneObjArrayRole.Count; i++)
            {
                ISceneBaseObj EntityObj = this.m_SceneObjArrayRole[i];
                if ((EntityObj != null) && (null != EntityObj.GetTransform()) && ((EntityObj.GetTransform()).gameObject == obj))
                {
                    return EntityObj;
                }
            }
            for (int j = 0; j < this.m_SceneObjArrayProp.Count; j++)
            {
                ISceneBaseObj prop = this.m_SceneObjArrayProp[j];
                if ((prop != null) && (null != prop.GetTransform()) && ((prop.GetTransform()).gameObject == obj))
                {
                    return prop;
                }
            }
            for (int j = 0, length = this.m_SceneNpcList.Count; j < length; j++)
            {
                ISceneBaseObj npc = this.m_SceneNpcList[j];
                if ((npc != null) && (null != npc.GetTransform()) && ((npc.GetTransform()).gameObject == obj))
                {
                    return npc;
                }
            }
            if ((this.m_Scene != null) && (null != m_Scene.GetTransform()) && ((this.m_Scene.GetTransform()).gameObject == obj))
            {
                return this.m_Scene;
            }
            return null;
        }

        /// <summary>
        /// Checks the main role and the scene by name, then the role list and the prop list. The
        /// role search runs first and wraps any active GameObject with that name, so a name
        /// resolves to the prop list only when no role has it and no active GameObject bears it.
        /// </summary>
        public ISceneBaseObj FindGameObj(string name)
        {
            CMainRole mainRole = this.m_MainRole;
            if ((mainRole != null) && (mainRole.GetName() == name))
            {
                return mainRole;
            }
            CSceneModelObj scene = this.m_Scene;
            if ((scene != null) && (scene.GetName() == name))
            {
                return scene;
            }
            ISceneBaseObj otherSceneObj = this.FindSceneOtherObj(name);
            if (otherSceneObj != null)
            {
                return otherSceneObj;
            }
            CScenePropModel prop = this.FindPropItemByName(name);
            if (prop != null)
            {
                return prop;
            }
            return null;
        }

        /// <summary>
        /// Only list entries whose type is SCENE_OBJ_ROLE are compared, since plain base objects
        /// share the list.
        /// </summary>
        public ISceneRole FindRoleByUserID(long userID)
        {
            if ((this.m_MainRole != null) && (userID == this.m_MainRole.GetUserId()))
            {
                return this.m_MainRole;
            }
            for (int i = 0; i < this.m_SceneObjArrayRole.Count; i++)
            {
                ISceneBaseObj EntityObj = this.m_SceneObjArrayRole[i];
                if (enumSceneObjType.SCENE_OBJ_ROLE == EntityObj.GetObjType())
                {
                    ISceneRole role = (ISceneRole)EntityObj;
                    if (userID == role.GetUserId())
                    {
                        return role;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first prop whose client index matches; null entries are skipped.
        /// </summary>
        public CScenePropModel FindPropItemByClientIndex(int clientIndex)
        {
            for (int i = 0; i < this.m_SceneObjArrayProp.Count; i++)
            {
                CScenePropModel prop = this.m_SceneObjArrayProp[i];
                if ((prop != null) && (prop.GetClientIndex() == clientIndex))
                {
                    return prop;
                }
            }
            return null;
        }

        public CScenePropModel FindFirstPropItemByPropID(int propID)
        {
            for (int i = 0; i < this.m_SceneObjArrayProp.Count; i++)
            {
                CScenePropModel prop = this.m_SceneObjArrayProp[i];
                if ((prop != null) && (prop.GetPropID() == propID))
                {
                    return prop;
                }
            }
            return null;
        }

        /// <summary>
        /// Goes through the general user-ID search, so if a role or prop with that ID is found
        /// first, the cast fails and null is returned.
        /// </summary>
        public ISceneNpcBase FindSceneNpc(long userID)
        {
            return this.GetSceneBaseObj(userID)as ISceneNpcBase;
        }

        /// <summary>
        /// Only ISceneRole entries are matched; when none has this ID, the call falls through to
        /// DestroyNpcObj. After removal, every remaining role, and the main role from IHelp, that
        /// followed the destroyed user has its FollowTarget reset to 0 (the default GetLong returns
        /// here) and its follow state removed.
        /// </summary>
        public bool DestroyRoleObj(long userID)
        {
            for (int i = 0; i < this.m_SceneObjArrayRole.Count; i++)
            {
                ISceneRole role = this.m_SceneObjArrayRole[i] as ISceneRole;
                if ((role != null) && (role.GetUserId() == userID))
                {
                    role.Destroy();
                    this.RemoveChild(role);
                    this.m_SceneObjArrayRole.RemoveAt(i);

                    long dstTarget = 0;
                    for (int j = 0; j < this.m_SceneObjArrayRole.Count; j++)
                    {                       
                        long target = this.m_SceneObjArrayRole[j].GetUserProperty().GetLong("FollowTarget", 0);
                        if (userID == target)
                        {
                            this.m_SceneObjArrayRole[j].GetUserProperty().Add("FollowTarget", dstTarget);
                            this.m_SceneObjArrayRole[j].RemoveRoleState(enumRoleState.enumWalkRole_Follow);
                        }
                    }

                    if (userID == IHelp.GetMainRole().GetUserProperty().GetLong("FollowTarget", 0))
                    {
                        IHelp.GetMainRole().GetUserProperty().Add("FollowTarget", dstTarget);
                        IHelp.GetMainRole().RemoveRoleState(enumRoleState.enumWalkRole_Follow);
                    }

                    // Set on the removed object after it has left the list.
                    role.SetNeedPlayEnterRoomAnim(true);
                    return true;
                }
            }
            return this.DestroyNpcObj(userID);
        }

        /// <summary>
        /// Destroys and removes the first prop with the given client index; returns false when none
        /// matches.
        /// </summary>
        public bool DestroyPropItemByIndex(int nClientIndex)
        {
            for (int i = 0; i < this.m_SceneObjArrayProp.Count; i++)
            {
                CScenePropModel prop = this.m_SceneObjArrayProp[i];
                if ((prop != null) && (prop.GetClientIndex() == nClientIndex))
                {
                    prop.Destroy();
                    this.m_SceneObjArrayProp.RemoveAt(i);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the object by user ID; returns false if nothing is found or the match is not an
        /// NPC.
        /// </summary>
        public bool DestroyNpcObj(long userID)
        {
            ISceneNpcBase npc = this.GetSceneBaseObj(userID) as ISceneNpcBase;
            if (npc == null)
            {
                return false;
            }
            npc.Destroy();
            m_SceneNpcList.Remove(npc);
            return true;
        }

        /// <summary>
        /// Unlike the user-ID overload, this also destroys the GameObject passed in, via
        /// CMiscHelp.Destroy, after the NPC object itself.
        /// </summary>
        public bool DestroyNpcObj(GameObject destObj)
        {
            ISceneNpcBase npc = this.FindGameObj(destObj) as ISceneNpcBase;
            if (npc == null)
            {
                return false;
            }
            npc.Destroy();
            m_SceneNpcList.Remove(npc);
            CMiscHelp.Destroy(destObj);
            return true;
        }

        /// <summary>
        /// Each role is detached with RemoveChild, matching the AddChild done in CreateGameObj,
        /// before the list is emptied.
        /// </summary>
        public void DestroyRoles()
        {
            for (int i = 0; i < this.m_SceneObjArrayRole.Count; i++)
            {
                ISceneBaseObj EntityObj = this.m_SceneObjArrayRole[i];
                EntityObj.Destroy();
                this.RemoveChild(EntityObj);
            }
            this.m_SceneObjArrayRole.Clear();
        }

        public void DestroyPropItems()
        {
            for (int i = 0; i < this.m_SceneObjArrayProp.Count; i++)
            {
                ISceneBaseObj prop = this.m_SceneObjArrayProp[i];
                prop.Destroy();
            }
            this.m_SceneObjArrayProp.Clear();
        }

        public void DestroyNpc()
        {
            for (int i = 0,length = m_SceneNpcList.Count; i < length;i++)
            {
                m_SceneNpcList[i].Destroy();
            }
            m_SceneNpcList.Clear();
        }

        /// <summary>
        /// Clearing the field lets GetSceneObj create a fresh scene next time.
        /// </summary>
        public void DestroyScene()
        {
            if (this.m_Scene != null)
            {
                this.m_Scene.Destroy();
                this.m_Scene = null;
            }
        }

        /// <summary>
        /// Tears everything down and always destroys the main role, also clearing its net and user
        /// properties; the main role object itself stays in m_MainRole.
        /// </summary>
        public void ClearAll()
        {
            this.DestroyRoles();
            this.DestroyPropItems();
            this.DestroyNpc();
            if (this.m_MainRole != null)
            {
                this.m_MainRole.Destroy();
                this.m_MainRole.GetNetProperty().Clear();
                this.m_MainRole.GetUserProperty().Clear();
            }
            this.DestroyScene();
        }

        /// <summary>
        /// Same teardown as ClearAll, except that the main role is destroyed only when asked and
        /// its properties are left as they are.
        /// </summary>
        public void DestroyAll(bool bDestroyMainRole)
        {
            this.DestroyRoles();
            this.DestroyPropItems();
            this.DestroyNpc();
            if (bDestroyMainRole && (this.m_MainRole != null))
            {
                this.m_MainRole.Destroy();
            }
            this.DestroyScene();
        }

        /// <summary>
        /// Notifies the scene first, then each non-null role, and the main role last.
        /// </summary>
        public void OnAllReady()
        {
            if (this.m_Scene != null)
            {
                this.m_Scene.OnReady();
            }
            for (int i = 0; i < this.m_SceneObjArrayRole.Count; i++)
            {
                ISceneBaseObj roleObj = this.m_SceneObjArrayRole[i];
                if (roleObj != null)
                {
                    roleObj.OnReady();
                }
            }
            if (this.m_MainRole != null)
            {
                this.m_MainRole.OnReady();
            }
        }

        public void SetRoomLvType( int roomLvType )
        {
            m_RoomLvType = roomLvType;
        }

        public int GetRoomLvType()
        {
            return m_RoomLvType;
        }

        public void SetRoomMainType( int roomMainType )
        {
            m_RoomMainType = roomMainType;
        }

        public int GetRoomMainType()
        {
            return m_RoomMainType;
        }

        private void LoadScene()
        {
            this.CreateGameObj("scene", enumSceneObjType.SCENE_OBJ_SCENE);
        }

        private void LoadMainRole()
        {
            this.CreateGameObj("mainRole", enumSceneObjType.SCENE_OBJ_MAIN_ROLE);
        }

        private ISceneBaseObj FindSceneOtherObj(string strName)
        {
            int index = this.FindRoleObjIndex(strName);
            if (-1 == index)
            {
                return null;
            }
            return this.m_SceneObjArrayRole[index];
        }

        private CScenePropModel FindPropItemByName(string strName)
        {
            int index = this.FindPropItemIndex(strName);
            if (-1 == index)
            {
                return null;
            }
            return this.m_SceneObjArrayProp[index];
        }

        /// <summary>
        /// Empty names return -1. A name that is not in the list but is held by an active
        /// GameObject (GameObject.Find skips inactive ones) is attached as a new prop wrapper and
        /// appended, and its new index is returned; the name comparison is case-sensitive.
        /// </summary>
        private int FindPropItemIndex(string strName)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return -1;
            }
            for (int i = 0; i < this.m_SceneObjArrayProp.Count; i++)
            {
                ISceneBaseObj prop = this.m_SceneObjArrayProp[i];
                if (string.Compare(prop.GetName(), strName) == 0)
                {
                    return i;
                }
            }
            if (null != GameObject.Find(strName))
            {
                CScenePropModel scenePropModel = new CScenePropModel();
                scenePropModel.AttacheSceneObj(strName);
                this.m_SceneObjArrayProp.Add(scenePropModel);
                return (this.m_SceneObjArrayProp.Count - 1);
            }
            return -1;
        }

        /// <summary>
        /// Same lookup as FindPropItemIndex, but over the role list. An attached GameObject becomes
        /// a plain ISceneBaseObj which, unlike objects from CreateGameObj, is neither initialised
        /// nor added as a child.
        /// </summary>
        private int FindRoleObjIndex(string strName)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return -1;
            }
            for (int i = 0; i < this.m_SceneObjArrayRole.Count; i++)
            {
                ISceneBaseObj EntityObj = this.m_SceneObjArrayRole[i];
                if (string.Compare(EntityObj.GetName(), strName) == 0)
                {
                    return i;
                }
            }
            if (null != GameObject.Find(strName))
            {
                ISceneBaseObj newObj = new ISceneBaseObj();
                newObj.AttacheSceneObj(strName);
                this.m_SceneObjArrayRole.Add(newObj);
                return (this.m_SceneObjArrayRole.Count - 1);
            }
            return -1;
        }

        private int m_SceneID;

        private int m_RoleNum;

        /// <summary>
        /// Counter consumed by m_laborNeedJudge.
        /// </summary>
        private int m_laborNum;

        private int m_RoomLvType = 0;

        private int m_RoomMainType = 0;

        /// <summary>
        /// Plain base objects and roles, whether created or attached by name; role indexes are
        /// offset by one into this list when a main role exists.
        /// </summary>
        private List<ISceneBaseObj> m_SceneObjArrayRole;

        private List<CScenePropModel> m_SceneObjArrayProp;

        /// <summary>
        /// Pets created through CreateGameObj.
        /// </summary>
        private List<ISceneNpcBase> m_SceneNpcList;

        private CSceneModelObj m_Scene;

        /// <summary>
        /// Kept after ClearAll and DestroyAll destroy it.
        /// </summary>
        private CMainRole m_MainRole;
    }
}
