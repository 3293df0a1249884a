/*
 * Shows a raid boss's HP bar, its HP numbers, and counts of its active buffs and debuffs on the
 * HUD. The panel is created on demand and tracked through one static instance. SetActive(true, b)
 * creates the panel and stores the boss body. Start then reads that body once to fill in the name
 * and HP, and picks either a reward box (when the raid belongs to the current account) or a target
 * coin placed at a threshold. Update lowers the gauge toward current HP each frame, swaps the
 * marker sprite once the threshold is reached, and refreshes the buff and debuff counters.
 */
using UnityEngine;

public class UIBossMobInfo : MonoBehaviour
{
	/// <summary>
	/// Set by OnEnable and cleared by OnDisable, so it points at the panel only while that panel is
	/// enabled; Inst and SetActive both read it.
	/// </summary>
	private static UIBossMobInfo s_inst = null;

    public GameObject buff;
    public GameObject debuff;
    public UILabel buffText;
    public UILabel debuffText;
    public UILabel percent;

    private UISprite targetBack;
    private UISprite rewardBack;

    private Body _targetBody;
    private UISlider _MobGauge;
    private bool isMyBossRaid;
    private float targetValue = 0;

    private float _progressSpeed = 1.1f;

    /// <summary>
    /// Builds the panel from the UI/UIBossMobInfo resource under UI/HUD when none is enabled. The
    /// getter never assigns s_inst itself; it returns whatever OnEnable set during Instantiate.
    /// </summary>
    private static UIBossMobInfo Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIBossMobInfo", typeof(GameObject)),
                                                                 Vector3.zero, Quaternion.identity);
                GameObject obj2 = GameObject.Find("UI");
                obj.transform.parent = obj2.transform.FindChild("HUD");

                obj.transform.localPosition = new Vector3(0, 0, 0);
                obj.transform.localScale = Vector3.one;

                obj.name = "UIBossMobInfo";
            }
            return s_inst;
        }
    }

    /// <summary>
    /// With true, the panel is reused or created and then pointed at b; b is stored before Start
    /// runs, and Start and Update both read it. With false, the panel is deactivated first so
    /// OnDisable clears s_inst at once, because Destroy only takes effect at the end of the frame.
    /// </summary>
    public static void SetActive(bool bActive, Body b)
    {
        UIBossMobInfo instance = null;
        if (bActive == true)
        {
            instance = Inst;

            instance._targetBody = b;
        }
        else
        {
            instance = s_inst;
            if (instance != null)
            {
                if (instance.gameObject.activeSelf == true)
                {
                    instance.gameObject.SetActive(false);
                }

                Destroy(instance.gameObject);
            }
        }
    }

	private void OnEnable()
	{
		s_inst = this;
	}

	private void OnDisable()
	{
		s_inst = null;
	}

	// Use this for initialization
	void Start()
    {
        // Chooses the threshold display: the account's own raid shows the reward box, and any
        // other raid shows the target coin.
        isMyBossRaid = SingletonMono<Managers>.I.BossRaid.BossRaidInfo.AccountID == SingletonMono<Managers>.I.UserInfo.AccountID;

        transform.FindChild("name").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", _targetBody.Stat.Level, LangData.Get(_targetBody.Stat.MyData.Name));
        transform.FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_727");

        // Fraction of HP remaining, for example 800 / 1000 gives 0.8.
        float _hpPercent = _targetBody.Stat.HP / _targetBody.Stat.MaxHP;

        // The target is set 10 points below HP at the moment the panel opens (0.8 becomes 0.7) and
        // stays fixed for the panel's lifetime.
        targetValue = _hpPercent - 0.1f;

        Transform targetCoin = transform.FindChild("Target");
        Transform reward = transform.FindChild("Reward");
        
        targetBack = targetCoin.FindChild("Back").GetComponent<UISprite>();
        rewardBack = reward.GetComponent<UISprite>();

        if (isMyBossRaid)
        {
            targetCoin.gameObject.SetActive(false);
            reward.gameObject.SetActive(true);
        }
        else
        {
            reward.gameObject.SetActive(false);
            targetCoin.gameObject.SetActive(true);
            targetCoin.transform.FindChild("Percent").GetComponent<UILabel>().text = string.Format("{0}%", Mathf.Floor(targetValue * 100));

            Vector3 pos = targetCoin.transform.localPosition;
            // Maps a fraction from 0 to 1 onto local x from -181 to 181; for 0.7, 362 * 0.7 - 181
            // = 72.4.
            pos.x = 362f * targetValue - 181;
            targetCoin.transform.localPosition = pos;
        }
        
        _MobGauge = transform.FindChild("HpBar").GetComponent<UISlider>();
        // The gauge starts at current HP, so Update only animates changes that happen after the
        // panel opens.
        _MobGauge.value = Mathf.Clamp(_hpPercent, 0, 1);

        transform.FindChild("HpBar").FindChild("Current").GetComponent<UISprite>().fillAmount = _MobGauge.value;
        percent.text = string.Format("{0:F0} / {1:F0}", _targetBody.Stat.HP, _targetBody.Stat.MaxHP);
    }

    // Update is called once per frame
    void Update()
    {
        // Unity's object truth test, which stays false until Start has found the HpBar slider.
        if (_MobGauge)
        {
            float _hpPercent = _targetBody.Stat.HP / _targetBody.Stat.MaxHP;
            float _val = _MobGauge.value;
            if (_val != _hpPercent)
            {
                // The gauge only slides downward, at 1.1 bar-widths per second: from 0.8 with HP
                // at 0.5 and a deltaTime of 0.1, it reaches 0.69. If HP is above the gauge, Max
                // snaps the gauge straight up to HP.
                _val -= _progressSpeed * Time.deltaTime;
                _val = Mathf.Max(_hpPercent, _val);
                _MobGauge.value = Mathf.Clamp(_val, 0, 1);
            }

            percent.text = string.Format("{0:F0} / {1:F0}", _targetBody.Stat.HP, _targetBody.Stat.MaxHP);

            if (isMyBossRaid)
            {
                // The sprite is swapped once the gauge reaches empty and is never swapped back,
                // even if HP recovers later.
                if (_MobGauge.value <= 0)
                {
                    rewardBack.spriteName = "reword_box_back_B01";
                }
            }
            else
            {
                // Compares against the fixed targetValue from Start; once passed, the coin keeps
                // its new back sprite.
                if (_MobGauge.value <= targetValue)
                {
                    targetBack.spriteName = "raid_coin_back01";
                }
            }
        }

        if (_targetBody != null)
        {
            int _pCount = 0;
            int _mCount = 0;
            // Counts only ActiveBuff entries, split into buffs and debuffs by effect kind; all
            // other entries are ignored. Each icon is hidden while its count is zero.
            for (int i = 0; i < _targetBody.Stat.BuffStates.Count; i++)
            {
                State.BuffState fBuff = _targetBody.Stat.BuffStates[i];

                if (fBuff.buffData.BuffType == EUtil.BuffType.ActiveBuff)
                {
                    if (fBuff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Buff)
                    {
                        _pCount++;
                    }
                    else
                        if (fBuff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
                    {
                        _mCount++;
                    }
                }
            }
            if (_pCount > 0)
            {
                buff.SetActive(true);
                buffText.text = _pCount.ToString();
            }
            else
            {
                buff.SetActive(false);
            }

            if (_mCount > 0)
            {
                debuff.SetActive(true);
                debuffText.text = _mCount.ToString();
            }
            else
            {
                debuff.SetActive(false);
            }
        }
	}
}
