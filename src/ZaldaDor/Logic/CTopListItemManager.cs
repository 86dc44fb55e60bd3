/*
 * Lazily created singleton holding ranking UI helpers: photo sizes, digit-sprite layout for
 * scores, and the last-clicked list type, user, page and item, where -1 or enumTopList_Max means
 * unset. The two layout methods treat ObjZero as a template. They reuse or clone it into siblings
 * named "Number0", "Number1", and so on under the same parent, give each one digit sprite, and
 * size it from the atlas texture size times the sprite's innerUV. Clones they create are collected
 * in _gameobj_list.
 */
using UnityEngine;
using System.Collections.Generic;

using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /*!
      *  @brief 
      *  排行榜界面信息单例
      */
    public class CTopListItemManager
    {

        // 单例

        public static CTopListItemManager GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CTopListItemManager();
                return s_instance;
            }
            return s_instance;

        }

        /// <summary>
        /// Any size not listed returns Vector3.zero.
        /// </summary>
        public  Vector3 GetPhotoSize(RankPhotoSize photo_size)
        {
            switch (photo_size)
            {
                case RankPhotoSize.PHOTO_SIZE_MAXIMUM:
                    return new Vector3(317.0f, 374.0f, 1.0f);
                case RankPhotoSize.PHOTO_SIZE_NORMAL:
                    return new Vector3(178.0f, 174.6f, 1.0f);
                case RankPhotoSize.PHOTO_SIZE_MINIMUM:
                    return new Vector3(60.0f, 60.0f, 1.0f);
                default:
                    return Vector3.zero;
            }
        }

        /// <summary>
        /// Same as the full overload with bAutoPush true, so any newly created clones are recorded.
        /// </summary>
        public void AdjustNumberLocation(Transform ObjZero, long nSocreShow, string spritePrefix, ref float fXLabor)
        {
            AdjustNumberLocation(ObjZero, nSocreShow, spritePrefix, ref fXLabor, true);
        }
        /// <summary>
        /// Lays digits out right to left, starting from Number0, and returns the next free x
        /// through fXLabor. The value passed in is never read, because the first digit overwrites
        /// it and long.ToString always yields at least one character. For example, Number0 at x 100
        /// and score 305 with 20-wide digits give "5" at 100, "0" at 80 and "3" at 60. fXLabor then
        /// ends at 40, minus ObjZero's own sprite width.
        /// </summary>
        public void AdjustNumberLocation(Transform ObjZero, long nSocreShow, string spritePrefix, ref float fXLabor, bool bAutoPush)
        {
            // On this early return fXLabor keeps the caller's value.
            if (ObjZero == null || spritePrefix == "")
            {
                return;
            }
            // A negative score includes '-', which asks for the sprite spritePrefix + "-".
            string strNum = nSocreShow.ToString();
            GameObject ObjParent = ObjZero.gameObject;
            UISprite uisprite = ObjParent.GetComponent<UISprite>();
            float x = uisprite.mainTexture.width;
            float y = uisprite.mainTexture.height;
            int i = 0;
            for (; i < strNum.Length; i++)
            {
                Transform sp = ObjZero.parent.Find("Number" + i.ToString());
                if (null == sp)
                {
                    // A new clone starts at the template's local position. An existing Number
                    // object keeps wherever it was last placed.
                    GameObject ChildObj = (GameObject)CMiscHelp.Instantiate(ObjParent);
                    ChildObj.transform.parent = ObjZero.parent;
                    ChildObj.name = "Number" + i.ToString();
                    ChildObj.transform.localPosition = new Vector3(ObjParent.transform.localPosition.x, ObjParent.transform.localPosition.y, ObjParent.transform.localPosition.z);
                    sp = ChildObj.transform;
                    // bAutoPush false leaves the clone out of _gameobj_list; it still stays in the
                    // hierarchy under the parent.
                    if (bAutoPush) _gameobj_list.Add(ChildObj);
                }
                sp.gameObject.SetActive(true);
                // Index i counts from the right, so i 0 takes the last digit.
                string numKey = strNum.Substring(strNum.Length - i - 1, 1);
                UISprite spriteTmp = sp.GetComponent<UISprite>();
                spriteTmp.atlas = uisprite.atlas;
                spriteTmp.spriteName = spritePrefix + numKey;
                // The scale is used as a pixel size: the texture width times the sprite's UV width
                // gives the digit's width in the atlas.
                float xTmp = x * spriteTmp.innerUV.width;
                sp.localScale = new Vector3(xTmp, y * spriteTmp.innerUV.height, 1f);
                if (i != 0)
                {
                    sp.localPosition = new Vector3(fXLabor, sp.localPosition.y, sp.localPosition.z);
                    fXLabor -= xTmp;
                }
                else
                    fXLabor = sp.localPosition.x - xTmp;
            }

            // Hides the leftover digits from a longer earlier number, walking Number(len),
            // Number(len+1), and so on, until a name is not found. A gap in the numbering stops
            // the walk.
            Transform sp1 = ObjZero.parent.Find("Number" + i.ToString());
            while (null != sp1)
            {
                sp1.gameObject.SetActive(false);
                ++i;
                sp1 = ObjZero.parent.Find("Number" + i.ToString());
            }

            // Leaves room for the template sprite's own width on the far side.
            fXLabor -= x * uisprite.innerUV.width;

        }

        /// <summary>
        /// Lays digits out left to right with the fixed sprite prefix "F", always recording new
        /// clones. For example, 12 with 30-wide digits and Number0 at x 0 puts "1" at 0 and "2" at
        /// 30. Unlike AdjustNumberLocation, it neither activates nor hides Number objects and
        /// returns no position.
        /// </summary>
        public void AdjustNumberLocationForFirst(Transform ObjZero, long nSocreShow)
        {
            if (ObjZero == null)
            {
                return;
            }
            string strNum = nSocreShow.ToString();
            GameObject ObjParent = ObjZero.gameObject;
            UISprite uisprite = ObjParent.GetComponent<UISprite>();
            float x = uisprite.mainTexture.width;
            float y = uisprite.mainTexture.height;
            float fXLabor = 0f;
            for (int i = 0; i < strNum.Length; i++)
            {
                Transform sp = ObjZero.parent.Find("Number" + i.ToString());
                if (null == sp)
                {
                    GameObject ChildObj = (GameObject)CMiscHelp.Instantiate(ObjParent);
                    ChildObj.transform.parent = ObjZero.parent;
                    ChildObj.name = "Number" + i.ToString();
                    ChildObj.transform.localPosition = new Vector3(ObjParent.transform.localPosition.x, ObjParent.transform.localPosition.y, ObjParent.transform.localPosition.z);
                    sp = ChildObj.transform;
                    _gameobj_list.Add(ChildObj);
                }
                // Index i counts from the left here, so i 0 takes the first digit.
                string numKey = strNum.Substring(i, 1);
                UISprite spriteTmp = sp.GetComponent<UISprite>();
                spriteTmp.atlas = uisprite.atlas;
                spriteTmp.spriteName = "F" + numKey;
                float xTmp = x * spriteTmp.innerUV.width;
                sp.localScale = new Vector3(xTmp, y * spriteTmp.innerUV.height, 1f);
                if (i != 0)
                {
                    sp.localPosition = new Vector3(fXLabor, sp.localPosition.y, sp.localPosition.z);
                    fXLabor += xTmp;
                }
                else
                    fXLabor = sp.localPosition.x + xTmp;
            }
        }

        // 排行榜类型

        public enumTopListType TopListType
        {
            get
            {
                return _top_list_type;
            }
            set
            {
                _top_list_type = value;
            }
        }

        // 最后一次点击的用户ID

        public long LastUserID
        {
            get
            {
                return _last_click_user_id;
            }
            set
            {
                _last_click_user_id = value;
            }
        }

        // 最后一次点击的页面索引

        public int LastPageIndex
        {
            get
            {
                return _last_click_page_index;
            }
            set
            {
                _last_click_page_index = value;
            }
        }

        // 最后一次点击的界面里的条目索引

        public int LastItemIndex
        {
            get
            {
                return _last_click_item_index;
            }
            set
            {
                _last_click_item_index = value;
            }
        }

        // 构造函数
        private CTopListItemManager()
        {
            // enumTopList_Max serves as "no list chosen", and -1 marks each last-click value as
            // unset.
            _top_list_type = enumTopListType.enumTopList_Max;
            _gameobj_list = new List<GameObject>();
            _last_click_user_id = -1;
            _last_click_page_index = -1;
            _last_click_item_index = -1;
        }

        // 单例

        private static CTopListItemManager s_instance;

        // 克隆出的数字对象列表
        private List<GameObject> _gameobj_list;

        // 当前排行榜界面显示的列表类型
        private enumTopListType _top_list_type;

        // 最后一次点击的用户ID
        private long _last_click_user_id;

        // 最后一次点击的页面索引
        private int _last_click_page_index;

        // 最后一次点击的界面里的条目索引
        private int _last_click_item_index;
    }
}
