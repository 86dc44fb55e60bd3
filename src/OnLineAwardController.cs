/*
 * Holds one shared click flag, read and written through isOnClick, on a single instance that
 * GetInstance creates on its first call.
 */
using UnityEngine;

public class OnLineAwardController {

    private OnLineAwardController() { }

    private static OnLineAwardController s_instance = null;
    public static OnLineAwardController GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new OnLineAwardController();
        }
        return s_instance;
    }

     private bool IsOnClick;
     public bool isOnClick
     {
         get { return IsOnClick; }
         set { IsOnClick = value; }
    }
}
