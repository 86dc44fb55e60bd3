/*
 * Keeps a static registry of controllers and broadcasts level-change and reset notifications to
 * all of them, skipping null entries. Registration ignores null, and nothing here ever removes a
 * controller.
 */
using ZaldaDor;
public static class CMonoCtrllorManager
{
    static CBetterSet<IMonoCtrllor> m_list = new CBetterSet<IMonoCtrllor>();

    public static void OnRegController(IMonoCtrllor ctrol)
    {
        if (ctrol != null)
        {
            m_list.Add(ctrol);
        }
    }

    public static void CallLevelChanged()
    {
        m_list.Foreach((ctrol) =>
        {
            if (ctrol != null)
            {
                ctrol.OnLevelChanged();
            }
        });
    }

    public static void ResetAll()
    {
        m_list.Foreach((ctrol) =>
        {
            if (ctrol != null)
            {
                ctrol.OnReset();
            }
        });
    }
}
