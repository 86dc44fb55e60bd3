/*
 * One list row holding three cart slots, resolved once in OnPageInit.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

public class ScenePersonalShopCartItemGroup : MonoBehaviour 
{
    private ScenePersonalShopCartItem m_Obj0;
    private ScenePersonalShopCartItem m_Obj1;
    private ScenePersonalShopCartItem m_Obj2;

    private bool isPageInit;
    public void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            m_Obj0 = transform.Find("Btn0").GetComponent<ScenePersonalShopCartItem>();
            m_Obj1 = transform.Find("Btn1").GetComponent<ScenePersonalShopCartItem>();
            m_Obj2 = transform.Find("Btn2").GetComponent<ScenePersonalShopCartItem>();
        }
    }

    /// <summary>
    /// Row i drives cart indices 3i, 3i+1 and 3i+2; row 2 gives 6, 7 and 8. Slots past the end of
    /// the cart hide themselves in their own Update.
    /// </summary>
    public void SetIndexVal(int index)
    {
        m_Obj0.SetShopCartIndex(3 * index);
        m_Obj1.SetShopCartIndex(3 * index + 1);
        m_Obj2.SetShopCartIndex(3 * index + 2);
    }
}
