/*
 * Shows a candy count on a label and keeps it in step with CCandyManager by polling its Changed
 * flag each frame. Awake hands this component to a sibling uiMarryRoom, if one exists. OnPageInit
 * must run before any label update.
 */
using UnityEngine;
using ZaldaDor.Logic;


public class uiCandies : MonoBehaviour {

    UILabel mCandyNum;
    public void OnPageInit()
    {
        mCandyNum = transform.Find("numbers").GetComponent<UILabel>();
    }

    public void SetCandyInfo(int num)
    {
        // With num 5 the label reads "X5".
        mCandyNum.text = "X" + num;
    }

    void OnClickGetCandies()
    {
        CCandyManager.GetInstance().GetCandy();
    }

    void Update()
    {
        if (CCandyManager.GetInstance().Changed)
        {
            SetCandyInfo(CCandyManager.GetInstance().GetNum());

            // Clearing the flag means the label is only rewritten again after the next change.
            CCandyManager.GetInstance().Changed = false;
        }
    }

    void Awake()
    {
        Transform parent = transform.parent;

        if (parent != null)
        {
            Transform trans = parent.transform.Find("Wnd_WaittingMarriage");

            if (trans != null) {
                uiMarryRoom marry = trans.GetComponent<uiMarryRoom>();
                if (marry != null)
                {
                    marry.SetUICandy(this);
                }
            }
        }
    }
}
