/*
 * A pop-up effect for a rise in fashion stars. It shows the size of the increase as digit sprites
 * and fills two texts with the best score ratio at the new star count, one for each key mode. Init
 * starts the effect. Update counts time and, after two seconds, begins a fade-out. The static fade
 * callback reaches the live component through s_instance, then hides the window and clears
 * FashionStarsManager.IsShowingEffect. Awake calls InitEffects, so OnPageInit must have run first
 * to create the digit array and find the transforms.
 */
using UnityEngine;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;

public class uiFashionStar : MonoBehaviour
{
    private Transform _fashion_star_root = null;
    private Transform _more_fashion_stars = null;
    private UISprite[] _up_star_number = null;
    private UILabel _combo_label_paopao = null;
    private UILabel _combo_label_classical = null;

    private bool isPageInit = false;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so the static OnFadeOutEnd can find the live
    /// instance.
    /// </summary>
    private static uiFashionStar s_instance = null;
    private float _delta_show_time = 0.0f;
    private bool _is_ready = false;
    /// <summary>
    /// The labels' starting texts are kept as format templates, so repeated Init calls format the
    /// template and not the previous result.
    /// </summary>
    private string _orignal_combo_text_paopao = null;
    private string _orignal_combo_text_classical = null;

    public void OnPageInit()
	{
	    if (!isPageInit)
	    {
	        isPageInit = true;
	        _fashion_star_root = transform;
	        _more_fashion_stars = transform.Find("uiRoot/FashionUp");
	        _up_star_number = new UISprite[3];
	        _up_star_number[0] = transform.Find("uiRoot/FashionUp/FashionUp/icon/digit1").GetComponent<UISprite>();
	        _up_star_number[1] = transform.Find("uiRoot/FashionUp/FashionUp/icon/digit2").GetComponent<UISprite>();
	        _up_star_number[2] = transform.Find("uiRoot/FashionUp/FashionUp/icon/digit3").GetComponent<UISprite>();
	        _combo_label_paopao = transform.Find("uiRoot/FashionUp/FashionUp/upTextPaopao/FashionEffects_LabelItem_000").GetComponent<UILabel>();
	        _combo_label_classical = transform.Find("uiRoot/FashionUp/FashionUp/upTextClassical/FashionEffects_LabelItem_001").GetComponent<UILabel>();
	    }
	}

    private void Awake()
    {
        InitEffects();
        _orignal_combo_text_paopao = _combo_label_paopao.text;
        _orignal_combo_text_classical = _combo_label_classical.text;
    }

    private void Start()
    { 
        s_instance = this;
    }

    private void Update()
    {
        // The timer runs only between Init and the start of the fade.
        if (false == _is_ready){ return; }
        _delta_show_time += Time.deltaTime;
        // The effect stays fully shown for just over two seconds before fading.
        if (_delta_show_time > 2f){ EndShowAnimation(); }
    }

    private void OnDestroy()
    { 
        s_instance = null;
        FashionStarsManager.GetInstance().IsShowingEffect = false;
    }

    private void OnShowNext()
    {
        FashionStarsManager.GetInstance().IsShowingEffect = false;
        InitEffects();
    }

    public void Init(int old_stars, int new_stars)
	{	
        InitEffects();
        // With no increase, the effect stays hidden after InitEffects and the timer never starts.
        if (new_stars <= old_stars){ return; }
        _more_fashion_stars.gameObject.SetActive(true);
        CheckMultipleCombo(new_stars);
        SetFashionEffects(new_stars - old_stars);
        _fashion_star_root.gameObject.SetActive(true);
        _is_ready = true;
    }

    void CheckMultipleCombo( int new_stars )
    {
        // The ratio is divided by 10 for display, so a ratio of 15 shows as 1.5.
        float max_combo_paopao = CDanceScoreRatio.GetInstance().GetMaxScoreRatio(ENUM_KEY_MODE.KEY_MODE_PAOPAO, new_stars) / 10f;
        _combo_label_paopao.text = string.Format(_orignal_combo_text_paopao, max_combo_paopao);
        float max_combo_classical = CDanceScoreRatio.GetInstance().GetMaxScoreRatio(ENUM_KEY_MODE.KEY_MODE_CLASSICS, new_stars) / 10f;
        _combo_label_classical.text = string.Format(_orignal_combo_text_classical, max_combo_classical);
    }

    void SetFashionEffects(int delta_stars)
    {
        for (int i = 0, size = _up_star_number.Length; i < size; i++)
        {
            _up_star_number[i].gameObject.SetActive(false);
        }
        string num = delta_stars.ToString();
        // Only up to three digits are shown. An increase of 12 sets "up1" and "up2" and leaves the
        // third hidden, while 1234 shows only "up1", "up2" and "up3".
        int length = _up_star_number.Length > num.Length ? num.Length : _up_star_number.Length;
        for (int i = 0; i < length; i++)
        {
            // Concatenating the digit character gives sprite names "up0" to "up9".
            _up_star_number[i].spriteName = "up" + num[i];
            _up_star_number[i].gameObject.SetActive(true);
        }
    }

    void InitEffects()
    {
        _more_fashion_stars.gameObject.SetActive(false);
        _fashion_star_root.gameObject.SetActive(false);
        _delta_show_time = 0;
        _is_ready = false;
        for (int i = 0; i < _up_star_number.Length; i++)
        {
            _up_star_number[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing _is_ready first stops Update from starting the fade again on each frame.
    /// </summary>
    void EndShowAnimation()
    {
        _delta_show_time = 0;
        _is_ready = false;
        CMiscHelp.PlayUIFadeOutAnim(_more_fashion_stars.gameObject, OnFadeOutEnd);
    }
    
    static void OnFadeOutEnd(bool first_call, float time_delta, int user_data)
    {
        // Returns if the component has been destroyed before the fade ends.
        if (s_instance == null){ return; }
        s_instance._more_fashion_stars.gameObject.SetActive(false);
        s_instance._fashion_star_root.gameObject.SetActive(false);
        Camera cam = CRoot.GetInstance().GetCamera().GetUICamera();
        // Without a UI camera, the window stays open and IsShowingEffect stays set.
        if (cam == null){ return; }
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FashionStars);
        FashionStarsManager.GetInstance().IsShowingEffect = false;
    }
}
