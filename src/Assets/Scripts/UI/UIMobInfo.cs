/*
 * Shows a HUD panel for one targeted monster with an HP gauge, level and name, rating, element
 * icon, portrait, and counts of active buffs and debuffs. Visible spawns the panel on demand and
 * fills it for a new target, or only moves the HP target for the same one. Update eases the gauge
 * toward that target and refreshes the buff counts each frame. The panel hides after a timeout, or
 * in untimed mode once the gauge empties; hiding destroys it, and OnDisable clears the static
 * instance.
 */
using EUtil;
using System;
using UnityEngine;
using static State;

public class UIMobInfo : MonoBehaviour {
    [SerializeField]
    public GameObject buff;
    [SerializeField]
    public GameObject debuff;

    [SerializeField]
    public UILabel buffText;
    [SerializeField]
    public UILabel debuffText;

    private float _TickTime = 0f;
    private float _VisbleTime = 2f;


    private UISlider _MobGauge;
    private UISprite foreground;
    /// <summary>
    /// Gauge units per second, so a full bar drains in about 0.9 seconds.
    /// </summary>
    private float _progressSpeed = 1.1f;
    private float _fMonsterHP;
    private float _fMonInit;
    private Color _mobColor = Color.black;

    private Body _targetBody;
    private bool _CheckTime = true;

    private static UIMobInfo s_inst;
    private static UIMobInfo Instance {
      get {
        if(s_inst == null) {
          var o = UnityEngine.Object.Instantiate(Resources.Load("UI/UIMobInfo", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
          var goUI = GameObject.Find("UI");
          // Needs a scene object named UI with HUD/TopBattleMobInfo beneath it.
          o.transform.parent = goUI.transform.FindChild("HUD").FindChild("TopBattleMobInfo");
          o.transform.localPosition = new Vector3(0, 0, 0);
          o.transform.localScale = Vector3.one;
          o.name = "UIMobInfo";
        }
        return s_inst;
      }
    }
    public static bool GetActive()
    {
      return s_inst != null;
    }

    void OnEnable() {
      s_inst = this;
    }

    void OnDisable() {
      s_inst = null;
    }

    void Start() {
      _TickTime = 0;
      _MobGauge = transform.FindChild("HPBar").GetComponent<UISlider>();
      foreground = _MobGauge.transform.FindChild("Foreground").GetComponent<UISprite>();

      // Tournament, Pvp and GuildBattle place the panel lower (y -90) than other battle types (y
      // -30).
      if (SingletonMono<Managers>.I.Battle.MainBattleType == BattleType.Tournament || SingletonMono<Managers>.I.Battle.MainBattleType == BattleType.Pvp || SingletonMono<Managers>.I.Battle.MainBattleType == BattleType.GuildBattle)
          transform.localPosition = new Vector3(116, -90, 0);
      else
          transform.localPosition = new Vector3(116, -30, 0);
      _MobGauge.value = _fMonsterHP;
      SetHPTextureChange(_MobGauge.value);
    }

    void Update() {
      if (_MobGauge) {
        float value = _MobGauge.value;
        // The gauge only eases downward: the value drops by speed times frame time but never below
        // the target, so a higher target snaps up at once (0.3 toward 0.6 gives max(0.6, 0.282) =
        // 0.6).
        if (value != _fMonsterHP) {
          value -= _progressSpeed * Time.deltaTime;
          value = Mathf.Max(_fMonsterHP, value);
          _MobGauge.value = Mathf.Clamp(value, 0f, 1f);
          SetHPTextureChange(_MobGauge.value);
        }
        // Untimed panels stay until the gauge is empty.
        if(_MobGauge.value <= 0 && !_CheckTime){
          NotVisible();
        }
      }
      if(_targetBody != null) {
        int Cnt = 0, DeCnt = 0;
        for(int i = 0; i < _targetBody.Stat.BuffStates.Count; i++) {
          // Only active buffs with a turn check are counted, split by effect kind.
          if(_targetBody.Stat.BuffStates[i].buffData.TurnCheck != BuffTurnCheck.None && _targetBody.Stat.BuffStates[i].buffData.BuffType == BuffType.ActiveBuff) {
            if(_targetBody.Stat.BuffStates[i].buffData.BuffEffectKind == BuffEffectKind.Buff)
              Cnt++;
            else if(_targetBody.Stat.BuffStates[i].buffData.BuffEffectKind == BuffEffectKind.Debuff)
              DeCnt++;
          }
        }

        if(Cnt > 0) {
          buff.SetActive(true);
          buffText.text = Cnt.ToString();
        }
        else {
          buff.SetActive(false);
        }
        if(DeCnt > 0) {
          debuff.SetActive(true);
          debuffText.text = DeCnt.ToString();
        }
        else {
          debuff.SetActive(false);
        }
      }

      if (!_CheckTime)
        return;

      // The tick is added after the check, so the panel hides on the first frame after the elapsed
      // time passes _VisbleTime.
      if (_TickTime > _VisbleTime) {
        NotVisible();
      }
      _TickTime += Time.deltaTime;
    }

  void SetHPTextureChange(float hp) {
    // Full HP uses the first sprite, 0.3 up to just below 1 uses the second, and below 0.3 uses
    // the low-HP sprite.
    if (hp >= 1) {
      foreground.spriteName = "monter_info_HP01";
    }
    else if (hp < 1 && hp >= 0.3f) {
      foreground.spriteName = "monter_info_HP02";
    }
    else if (hp < 0.3f) {
      foreground.spriteName = "monter_info_HP";
    }
  }

    public static void Visible(Body b, float f, bool checkTime = true) {
      var This = Instance;
      if (!This)
        return;

      // For the same target, only the HP target moves and the timeout is set back to 2 seconds;
      // the elapsed tick is left as is.
      if (This._targetBody == b) {
        // f is subtracted from current HP: HP 500, MaxHP 1000 and f 200 give a target of 0.3.
        This._fMonsterHP = (b.Stat.HP - f) / b.Stat.MaxHP;
        This._VisbleTime = 2f;
      }
      else {
        This._CheckTime = checkTime;
        This._TickTime = 0;
        This._targetBody = b;
        This._fMonsterHP = (b.Stat.HP - f) / b.Stat.MaxHP;
        This._fMonInit = b.Stat.HP / b.Stat.MaxHP;
        
        This.transform.FindChild("property").GetComponent<UISprite>().spriteName = CFunc.GetMobPropertyTexture(b.Stat.MyData.eProperty);
        This.transform.FindChild("HPBar").GetComponent<UISlider>().value = This._fMonInit;
        This.transform.FindChild("name").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", b.Stat.Level, LangData.Get(b.Stat.MyData.Name));
        This.transform.FindChild("Rating").GetComponent<UILabel>().text = b.Stat.MyData.Rating.ToString();
        var sprite = This.transform.FindChild("img").GetComponent<UITexture>();
        var Ptex = Resources.Load(CFunc.SetString("Image/Mon/Mon" + b.Stat.MyData.Icon), typeof(Texture)) as Texture;
        if (Ptex != null)
          sprite.mainTexture = Ptex;
      }
    }
    public void NotVisible() {
      var This = s_inst;

      if (This != null) {
        // Deactivating first runs OnDisable, which clears s_inst before the destroy.
        This.gameObject.SetActive(false);
        Destroy(This.gameObject);
      }
    }

    public static void AtiveFalse()
    {
      var This = s_inst;
      if (!This)
          return;

      Destroy(This.gameObject);
    }
}
