/// <summary>
/// Keeps a single shared record of the main role's fashion value and reacts when it changes. The
/// instance is created on the first GetInstance call and seeds CurrentFashionStar from the role's
/// "Fashion" net property, with 0 as the default. IsFashionStarChanged compares a new value against
/// that record. When the value rises, it opens the fashion-stars page and hands both the old and
/// new values to the uiFashionStar control before the record is overwritten. SetFashionStar only
/// writes a value as text into a label.
/// </summary>
public class FashionStarsManager
{
    public enum StarType : int
    {
        STAR_TYPE_SLIVER = 0,
        STAR_TYPE_GOLD,
        STAR_TYPE_COLOR,
        STAR_TYPE_CROWN,
        STAR_TYPE_MAX
    };

    public bool MainPageFashionChanged { get; set; }

    public const int MAX_STAR_LEVEL_COUNT = 6;
    public const int ONE_STAR_FASHION_VALUES = 50;

    private static FashionStarsManager s_instance = null;

    public static FashionStarsManager GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new FashionStarsManager();
        }

        return s_instance;
    }

    public void SetFashionStar(long user_id, UILabel obj)
    {
        //--这个接口原有功能是通过玩家ID获得玩家的潮流值，显示潮流指数，6级星图，现在只要玩家的潮流值
        int fashion_value = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Fashion", 0);
        SetFashionStar(fashion_value, obj);
    }

    public void SetFashionStar(int fashion_value, UILabel obj)
    {
        obj.text = fashion_value.ToString();
    }

    public bool IsFashionStarChanged(int new_fashion_value)
    {
        if (CurrentFashionStar == new_fashion_value)
        {
            return false;
        }

        // Only a rise triggers the effect; a drop is recorded without it but still returns true.
        // The animation runs before CurrentFashionStar is overwritten, so Init receives the old
        // value first, e.g. 120 then 150.
        if (CurrentFashionStar < new_fashion_value)
        {
            GetInstance().IsShowingEffect = true;
            DoChangedFashionStarAnimation(new_fashion_value);
        }

        CurrentFashionStar = new_fashion_value;

        return true;
    }

    public int CurrentFashionStar { get; set; }
    public bool IsShowingEffect { get; set; }
    public bool IsInitialized { get; set; }

    private void DoChangedFashionStarAnimation(int new_fashion_value)
    {
        UnityEngine.Camera cam = ZaldaDor.CRoot.GetInstance().GetCamera().GetUICamera();
        // Without a UI camera nothing is shown and MainPageFashionChanged keeps its previous
        // value.
        if (cam == null)
        {
            return;
        }

        ZaldaDor.Logic.CWndController.GetInstance().ShowUI(ZaldaDor.Logic.enumPersonPage.PersonPage_FashionStars);
        UnityEngine.GameObject delay_bind_wnd = ZaldaDor.Logic.CWndController.GetInstance().CreateDelayBindWnd(ZaldaDor.Logic.enumPersonPage.PersonPage_FashionStars);
        uiFashionStar ctrl = null != delay_bind_wnd ? delay_bind_wnd.GetComponent<uiFashionStar>() : null;
        if (null != ctrl)
        {
            ctrl.Init(CurrentFashionStar, new_fashion_value);
        }
        MainPageFashionChanged = true;
    }

    private FashionStarsManager()
    {
        CurrentFashionStar = ZaldaDor.IHelp.GetMainRole().GetNetProperty().GetInt("Fashion", 0);
        IsShowingEffect = false;
        IsInitialized = false;
    }
}
