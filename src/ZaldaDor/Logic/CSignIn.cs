/*
 * Declares an empty sign-in controller class that holds no state and has only a parameterless
 * constructor.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 签到系统整体逻辑控制器
    /// </summary>
    public class CSignIn
    {
        public CSignIn()
        {
        }
    } ;
}
