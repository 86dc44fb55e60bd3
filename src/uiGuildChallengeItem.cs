/*
 * Drives one boss card in the guild challenge list: HP bar, lock/complete icon, portrait and the
 * enter button that matches the guild's level and the used challenge count. SetData runs the lazy
 * widget lookup, then SetEnterButton, then SetStatus, then SetNpc. The order matters because
 * SetEnterButton updates isLock, which SetStatus reads. OpenBossDetail and ChallengeBtnClk pass
 * the stored bossId on to CGuildChallengeManager.
 */
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;

public class uiGuildChallengeItem : MonoBehaviour
{

    private GameObject empty;
    private UITexture npc;
    private UITexture npcName;
    private UISprite hp;
    private GameObject completeIcon;
    private UILabel number;
    private GameObject but1;
    private GameObject but2;
    private GameObject but3;
    private GameObject but4;
    private UILabel count1;
    private UILabel count2;
    private UILabel guildLevel;

    /// <summary>
    /// Guards Init so that the widget lookup happens once, whether Start or SetData runs first.
    /// </summary>
    private bool init = false;
    /// <summary>
    /// Starts true and is only ever set to false in SetEnterButton, so once a card is unlocked it
    /// stays unlocked across later SetData calls.
    /// </summary>
    private bool isLock = true;
    private int bossId;

    void Init()
    {
        if (init == false)
        {
            init = true;
            empty = transform.FindChild("boss/empty").gameObject;
            npc = transform.FindChild("boss/npc").GetComponent<UITexture>();
            npcName = transform.Find("boss/npcName").GetComponent<UITexture>();
            hp = transform.FindChild("boss/bar/bar/bg 5").GetComponent<UISprite>();
            completeIcon = transform.FindChild("boss/completeIcon").gameObject;
            number = transform.FindChild("boss/bar/numbers").GetComponent<UILabel>();
            but1 = transform.FindChild("boss/challengeButton").gameObject;
            but2 = transform.FindChild("boss/challengeButton 1").gameObject;
            but3 = transform.FindChild("boss/challengeButton 2").gameObject;
            but4 = transform.FindChild("boss/challengeButton 3").gameObject;
            count1 = transform.FindChild("boss/challengeButton/Label_heart").GetComponent<UILabel>();
            count2 = transform.FindChild("boss/challengeButton 2/Label_heart").GetComponent<UILabel>();
            guildLevel = transform.FindChild("boss/challengeButton 3/Label_heart").GetComponent<UILabel>();
        }
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }


    /// <summary>
    /// SetEnterButton must come before SetStatus, since SetStatus uses the isLock value it leaves
    /// behind.
    /// </summary>
    public void SetData(int bossId, int bossNO, float hpMax, float hpCurr, int currLevel, int needLevel, int havaCount, int haveCountMax, int status)
    {
        Init();
        this.bossId = bossId;
        SetEnterButton(currLevel, needLevel, havaCount, haveCountMax);

        SetStatus(status, hpMax, hpCurr);
        SetNpc(bossNO);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Status 0 shows the HP bar, with the Lock icon while locked. Status 1 shows the complete icon
    /// and leaves the HP bar untouched. Status -1 shows the empty placeholder. Any other value
    /// changes nothing.
    /// </summary>
    void SetStatus(int status, float hpMax, float hpCurr)
    {
        if (status == 0 && isLock == true)
        {
            completeIcon.SetActive(true);
            empty.SetActive(false);
            completeIcon.GetComponent<UISprite>().spriteName = "Lock";
            SetHp(hpMax, hpCurr);
        }
        else if(status == 0 && isLock == false)
        {
            completeIcon.SetActive(false);
            empty.SetActive(false);
            SetHp(hpMax, hpCurr);
        }
        else if (status == 1)
        {
            completeIcon.SetActive(true);
            empty.SetActive(false);
        }
        else if (status == -1)
        {
            empty.SetActive(true);
        }
    }

    void SetNpc(int bossNO)
    {
        // For bossNO 7 the portrait is "Texture/NPC/7/Challenge/7" and the name image is
        // "Texture/NPC/7/Challenge/7name".
        npc.mainTexture = IResourceManager.GetInstance().GetTexture("Texture/NPC/" + bossNO + "/Challenge/" + bossNO);

        npcName.mainTexture = IResourceManager.GetInstance().GetTexture("Texture/NPC/" + bossNO + "/Challenge/" + bossNO + "name");
    }

    void SetHp(float hpMax, float hpCurr)
    {
        // For example, 250 of 1000 reads "250/1000" and fills a quarter of the bar.
        number.text = hpCurr + "/" + hpMax;
        hp.fillAmount = hpCurr / hpMax;
    }

    /// <summary>
    /// The three conditions exclude each other, so exactly one of them applies; but2 is hidden in
    /// every branch.
    /// </summary>
    void SetEnterButton(int currLevel, int needLevel, int haveCount, int haveCountMax)
    {

        // Guild level too low: only but4 shows, with the required level. The icon sprite becomes
        // Lock, and isLock and completeIcon's visibility stay as they were.
        if (needLevel > currLevel)
        {
            but4.SetActive(true);
            guildLevel.text = "需要舞团等级" + needLevel + "级";
            but1.SetActive(false);
            but2.SetActive(false);
            but3.SetActive(false);
            completeIcon.GetComponent<UISprite>().spriteName = "Lock";
        }
        // Level met and count at or above the maximum: but3 shows, e.g. "5/5".
        if (needLevel <= currLevel && haveCount >= haveCountMax)
        {
            but3.SetActive(true);
            count2.text = haveCount + "/" + haveCountMax;
            but1.SetActive(false);
            but2.SetActive(false);
            but4.SetActive(false);
            completeIcon.SetActive(false);
            isLock = false;
        }
        // Level met and attempts left: but1 shows, e.g. "2/5".
        if (needLevel <= currLevel && haveCount < haveCountMax)
        {
            but1.SetActive(true);
            count1.text = haveCount + "/" + haveCountMax; ;
            but2.SetActive(false);
            but3.SetActive(false);
            but4.SetActive(false);
            completeIcon.SetActive(false);
            isLock = false;
        }

    }


    void OpenBossDetail()
    {
        CGuildChallengeManager.GetInstance().ShowBossDetail(bossId);
    }

    void ChallengeBtnClk()
    {
        CGuildChallengeManager.GetInstance().BtnEnterTeam(bossId);
    }

}
