/*
 * Shows the boss raid result popup as a lazily loaded singleton and plays a timed reveal of the
 * damage just dealt. SetActive(true, index) loads the prefab and stores the raid index. Start then
 * looks up that raid's info and picks a branch by whether the raid belongs to the logged-in
 * account. The owner gets the ResultMy panel and StartResultMyAni with five HP milestones. Any
 * other account gets ResultFriend and StartResultFriendAni, with one milestone ten points below
 * the current HP percent. Both coroutines drain an HP bar one percent per step, then slide in two
 * exit buttons that, like the escape key, close the popup and call ExitGame.
 */
using UnityEngine;
using System.Collections;

public class UIBossRaidResult : MonoBehaviour {

    #region Instance
    /// <summary>
    /// Set by OnEnable and cleared by OnDisable, so it is non-null only while an instance is
    /// enabled.
    /// </summary>
    private static UIBossRaidResult s_inst = null;
    private static UIBossRaidResult Inst{
        get{
            // Instantiating the prefab runs OnEnable before Instantiate returns, which is what
            // fills s_inst for the return below; name, position and scale are reset after
            // CFunc.UIChildAttach.
            if (s_inst == null){
                GameObject obj = (GameObject)Instantiate (Resources.Load ("UI/UIBossRaidResult",
                                                                      typeof(GameObject)),
                                                         Vector3.zero, Quaternion.identity);
                obj.name = "UIBossRaidResult";
                CFunc.UIChildAttach(obj);
                obj.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                obj.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }
    void OnEnable() {
        s_inst = this;
    }
    void OnDisable() {
        s_inst = null;
    }
    public static bool GetActive(){
        if(s_inst == null){
            return false;
        }
        return s_inst.gameObject.activeSelf;
    }
    /// <summary>
    /// The index is assigned right after the instance is obtained, before Unity calls Start, which
    /// reads it; when closing, the index argument is ignored.
    /// </summary>
    public static void SetActive(bool bActive,int bossraidIndex){
		UIBossRaidResult _inst = null;
        if (bActive) {
            _inst = Inst;
			_inst.currentBossRaidIndex = bossraidIndex;
        } else {
            _inst = s_inst;
            if (_inst){
                if (_inst.gameObject.activeSelf){
                    // Deactivating first fires OnDisable at once, so s_inst and GetActive reset in
                    // this frame even though Destroy only takes effect at the end of the frame.
                    _inst.gameObject.SetActive (false);
                }
                Destroy (_inst.gameObject);
            }
        }
    }
    public static UIBossRaidResult GetInst(){
        return s_inst;
    }
    #endregion Instance
    
	private UserManager.BossRaidInfo bossraidInfo;
	/// <summary>
	/// Stays -1 unless SetActive(true, ...) assigns it before Start.
	/// </summary>
	private int currentBossRaidIndex = -1;
	void Start () {
		bossraidInfo = SingletonMono<Managers>.I.UserInfo.GetBossRaidInfoFromRaidIndex(currentBossRaidIndex);
		var bottom = transform.FindChild("Bottom");
		bottom.FindChild("BossListBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_75");
		bottom.FindChild("GoVillageBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_74");
 
		// This owner check chooses both the result panel and which animation coroutine runs.
		var isMine = bossraidInfo.AccountID == SingletonMono<Managers>.I.UserInfo.AccountID;
		float percentDamage = (SingletonMono<Managers>.I.BossRaid.BossRaidResultDamage / bossraidInfo.BossTotalHP) * 100;
		if(isMine){
			var resultMy = transform.FindChild("ResultMy");

			// isWin is true while the boss would still have HP left. The two messages are filled
			// only when the damage reaches or exceeds the remaining HP; otherwise they are
			// blanked, so the animation later reveals empty labels.
			var isWin = (bossraidInfo.BossRemainHP - SingletonMono<Managers>.I.BossRaid.BossRaidResultDamage) > 0;
			if(!isWin){
				resultMy.FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_722");
				resultMy.FindChild("Text2").GetComponent<UILabel>().text = LangData.Get("Text_723");
			}else{
				resultMy.FindChild("Text").GetComponent<UILabel>().text = string.Empty;
				resultMy.FindChild("Text2").GetComponent<UILabel>().text = string.Empty;
			}

			resultMy.FindChild("Damage").FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_725");
			resultMy.FindChild("Damage").FindChild("Text").GetComponent<UILabel>().text = string.Format("DAMAGE : {0}({1:F2}%)", SingletonMono<Managers>.I.BossRaid.BossRaidResultDamage, percentDamage);
			// The five milestone counts are fixed literals, not values taken from the raid info.
			resultMy.FindChild("Damage").FindChild("Target1").FindChild("Count").GetComponent<UILabel>().text = "2";
			resultMy.FindChild("Damage").FindChild("Target2").FindChild("Count").GetComponent<UILabel>().text = "4";
			resultMy.FindChild("Damage").FindChild("Target3").FindChild("Count").GetComponent<UILabel>().text = "6";
			resultMy.FindChild("Damage").FindChild("Target4").FindChild("Count").GetComponent<UILabel>().text = "8";
			resultMy.FindChild("Damage").FindChild("Target5").FindChild("Count").GetComponent<UILabel>().text = "10";
			StartCoroutine(StartResultMyAni());
		}else{
			var resultFriend = transform.FindChild("ResultFriend");
			resultFriend.FindChild("Reward").FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_726");
			resultFriend.FindChild("Damage").FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_727");
			resultFriend.FindChild("Damage").FindChild("Text").GetComponent<UILabel>().text = string.Format("DAMAGE : {0}({1:F2}%)", SingletonMono<Managers>.I.BossRaid.BossRaidResultDamage, percentDamage);
			// A fixed literal, like the owner panel's milestone counts.
			resultFriend.FindChild("Damage").FindChild("Target").FindChild("Count").GetComponent<UILabel>().text = "3";
			StartCoroutine(StartResultFriendAni());
		}
	}
	private IEnumerator StartResultFriendAni(){
		transform.FindChild("ResultMy").gameObject.SetActive(false);
		var resultfriend = transform.FindChild("ResultFriend");
		resultfriend.gameObject.SetActive(true);
		var ResultBack = transform.FindChild("ResultBack").gameObject;
		var ResultText = transform.FindChild("ResultText").gameObject;
		var Reward = resultfriend.FindChild("Reward");
		var RewardBack = Reward.FindChild("Back").gameObject;
		var RewardName = Reward.FindChild("Name").gameObject;
		var RewardTexture = Reward.FindChild("Texture").gameObject;
		var RewardCount = Reward.FindChild("Count").gameObject;
		var Damage = resultfriend.FindChild("Damage");
		var DamageBack = Damage.FindChild("Back").gameObject;
		var DamageName = Damage.FindChild("Name").gameObject;
		var DamageHp = Damage.FindChild("Hp").gameObject;
		var DamageTarget = Damage.FindChild("Target").gameObject;
		var DamageText = Damage.FindChild("Text").gameObject;
		var Bottom = transform.FindChild("Bottom");
		var BottomBtn1 = Bottom.FindChild("BossListBtn").gameObject;
		var BottomBtn2 = Bottom.FindChild("GoVillageBtn").gameObject;
		
		// Every animated piece is hidden first so the steps below can reveal them one at a time.
		ResultBack.SetActive(false);
		ResultText.SetActive(false);
		RewardBack.SetActive(false);
		RewardName.SetActive(false);
		RewardTexture.SetActive(false);
		RewardCount.SetActive(false);
		DamageBack.SetActive(false);
		DamageName.SetActive(false);
		DamageHp.SetActive(false);
		DamageTarget.SetActive(false);
		DamageText.SetActive(false);
		BottomBtn1.SetActive(false);
		BottomBtn2.SetActive(false);
		
		ResultBack.gameObject.SetActive(true);
		// The back starts squashed to 80% height and tweens to full size in 0.2 s; the 0.3 s wait
		// lets it finish before the next element appears.
		ResultBack.transform.localScale = new Vector3(1, 0.8f ,1);
		TweenScale.Begin(ResultBack, 0.2f, Vector3.one);
		yield return new WaitForSeconds(0.3f);
		
		ResultText.gameObject.SetActive(true);
		// A zero X scale makes the text grow out horizontally over 0.3 s.
		ResultText.transform.localScale =  new Vector3(0, 1 ,1);
		TweenScale.Begin(ResultText, 0.3f, Vector3.one);
		yield return new WaitForSeconds(0.3f);
		
		RewardBack.gameObject.SetActive(true);
		RewardBack.transform.localScale =  new Vector3(0, 1 ,1);
		TweenScale.Begin(RewardBack, 0.3f, Vector3.one);
		yield return new WaitForSeconds(0.3f);
		
		RewardName.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(0.1f);
		
		RewardTexture.SetActive(true);
		RewardCount.SetActive(true);
		yield return new WaitForSeconds(0.4f);
		
		// Counts the reward up to +2 in 0.2 s steps; +3 to +5 follow later only if the milestone
		// is reached.
		for(int i=1; i<=2; i++){
			RewardCount.GetComponent<UILabel>().text = string.Format("+{0}", i);
			yield return new WaitForSeconds(0.2f);
		}
		yield return new WaitForSeconds(0.3f);
		
		DamageBack.gameObject.SetActive(true);
		DamageBack.transform.localScale =  new Vector3(0, 1 ,1);
		TweenScale.Begin(DamageBack, 0.3f, Vector3.one);
		yield return new WaitForSeconds(0.3f);
		
		DamageName.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(0.2f);
		
		DamageHp.gameObject.SetActive(true);
		DamageTarget.gameObject.SetActive(true);
		
		// current is the boss HP percent before this run. The reward succeeds when the HP percent
		// after the damage is at or below target. Example: 7500 of 10000 remaining gives current
		// 75 and target 65, so ending at 62% succeeds and ending at 70% does not.
		float current = ((float)bossraidInfo.BossRemainHP/bossraidInfo.BossTotalHP) * (float) 100;
		float target =  current - 10; //10퍼 달성시 보상
		float damage = ((bossraidInfo.BossRemainHP - SingletonMono<Managers>.I.BossRaid.BossRaidResultDamage)/bossraidInfo.BossTotalHP) * (float) 100;
		bool isSuccessReward = target >= damage;
		
		// Default stays at the starting fill, while only Current is lowered by the loop below.
		DamageHp.transform.FindChild("Default").GetComponent<UISprite>().fillAmount = current/100;
		DamageHp.transform.FindChild("Current").GetComponent<UISprite>().fillAmount = current/100;
		DamageHp.transform.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0}%", Mathf.Floor(current));
		
		Vector3 pos = DamageTarget.transform.localPosition;
		// Maps a 0–100 percent onto a 368-unit bar centred at 0, that is, x from -184 to 184;
		// target 65 gives 368 × 0.65 − 184 = 55.2.
		float posX = 368*target/100-184;
		pos.x = posX;
		DamageTarget.transform.localPosition = pos;
		DamageTarget.transform.FindChild("Percent").GetComponent<UILabel>().text = string.Format("{0}%", Mathf.Floor(target));
		
		yield return new WaitForSeconds(0.3f);
		// Clamped at 0 and floored so the loop ends on a whole percent. Example: current 75 and
		// damage 62.4 step i through 75, 74, … 62, which is fourteen steps of 0.05 s.
		if(damage<0) damage =0;
		damage = Mathf.Floor(damage);
		for(float i = current; i>=damage; i--){
			
			DamageHp.transform.FindChild("Current").GetComponent<UISprite>().fillAmount = i/100;
			DamageHp.transform.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0}%", Mathf.Floor(i));
			
			// Once the draining bar reaches the milestone, its marker gets the coin background;
			// the same assignment repeats on each later step.
			if(i <= target){
				DamageTarget.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
			}
			yield return new WaitForSeconds(0.05f);
			
		}
		
		DamageText.gameObject.SetActive(true);
		if(isSuccessReward){
			yield return new WaitForSeconds(0.4f);
			for(int i=3; i<=5; i++){
				RewardCount.GetComponent<UILabel>().text = string.Format("+{0}", i);
				yield return new WaitForSeconds(0.2f);
			}
		}
		yield return new WaitForSeconds(0.2f);
		
		// Each button is put at y -30 and tweened to y 30 over 0.3 s, sliding it up into place; x
		// keeps its prefab value.
		BottomBtn1.SetActive(true);
		pos = BottomBtn1.transform.localPosition;
		pos.y = -30;
		BottomBtn1.transform.localPosition = pos;
		pos.y = 30;
		TweenPosition.Begin(BottomBtn1, 0.3f, pos);
		
		BottomBtn2.SetActive(true);
		pos = BottomBtn2.transform.localPosition;
		pos.y = -30;
		BottomBtn2.transform.localPosition = pos;
		pos.y = 30;
		TweenPosition.Begin(BottomBtn2, 0.3f, pos);
		
	}
	/// <summary>
	/// In the owner variant, Target1 is always marked, and Target2 to Target5 get the coin
	/// background once the HP percent is at or below 80, 60, 40 and 20.
	/// </summary>
	private IEnumerator StartResultMyAni(){
		transform.FindChild("ResultFriend").gameObject.SetActive(false);
		var resultMy = transform.FindChild("ResultMy");
		resultMy.gameObject.SetActive(true);
		
		var ResultBack = transform.FindChild("ResultBack").gameObject;
		var ResultText = transform.FindChild("ResultText").gameObject;
		var Damage = resultMy.FindChild("Damage");
		var DamageBack = Damage.FindChild("Back").gameObject;
		var DamageName = Damage.FindChild("Name").gameObject;
		var DamageHp = Damage.FindChild("Hp").gameObject;
		var DamageTarget1 = Damage.FindChild("Target1").gameObject;
		var DamageTarget2 = Damage.FindChild("Target2").gameObject;
		var DamageTarget3 = Damage.FindChild("Target3").gameObject;
		var DamageTarget4 = Damage.FindChild("Target4").gameObject;
		var DamageTarget5 = Damage.FindChild("Target5").gameObject;
		var DamageReward = Damage.FindChild("Reward").gameObject;
		var DamageText = Damage.FindChild("Text").gameObject;
		var Text1 = resultMy.transform.FindChild("Text").gameObject;
		var Text2 = resultMy.transform.FindChild("Text2").gameObject;
		var Bottom = transform.FindChild("Bottom");
		var BottomBtn1 = Bottom.FindChild("BossListBtn").gameObject;
		var BottomBtn2 = Bottom.FindChild("GoVillageBtn").gameObject;
		
		ResultBack.SetActive(false);
		ResultText.SetActive(false);
		DamageBack.SetActive(false);
		DamageName.SetActive(false);
		DamageHp.SetActive(false);
		DamageTarget1.SetActive(false);
		DamageTarget2.SetActive(false);
		DamageTarget3.SetActive(false);
		DamageTarget4.SetActive(false);
		DamageTarget5.SetActive(false);
		DamageReward.SetActive(false);
		DamageText.SetActive(false);
		Text1.SetActive(false);
		Text2.SetActive(false);
		BottomBtn1.SetActive(false);
		BottomBtn2.SetActive(false);
		
		ResultBack.gameObject.SetActive(true);
		ResultBack.transform.localScale = new Vector3(1, 0.8f ,1);
		TweenScale.Begin(ResultBack, 0.2f, Vector3.one);
		yield return new WaitForSeconds(0.3f);
		
		ResultText.gameObject.SetActive(true);
		ResultText.transform.localScale =  new Vector3(0, 1 ,1);
		TweenScale.Begin(ResultText, 0.3f, Vector3.one);
		yield return new WaitForSeconds(0.3f);
		
		DamageBack.gameObject.SetActive(true);
		DamageBack.transform.localScale =  new Vector3(0, 1 ,1);
		TweenScale.Begin(DamageBack, 0.3f, Vector3.one);
		yield return new WaitForSeconds(0.3f);
		
		DamageName.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		DamageHp.gameObject.SetActive(true);
		DamageReward.SetActive(true);
		DamageTarget1.gameObject.SetActive(true);
		DamageTarget2.gameObject.SetActive(true);
		DamageTarget3.gameObject.SetActive(true);
		DamageTarget4.gameObject.SetActive(true);
		DamageTarget5.gameObject.SetActive(true);

		float current = ((float)bossraidInfo.BossRemainHP/bossraidInfo.BossTotalHP) * (float) 100;
		float damage = ((bossraidInfo.BossRemainHP - SingletonMono<Managers>.I.BossRaid.BossRaidResultDamage)/bossraidInfo.BossTotalHP) * (float) 100;
		
		// Marks milestones already passed before this run's damage. Example: current 75 marks
		// Target1 and Target2 here; a floored damage of 35 makes the loop mark Target3 at 60 and
		// Target4 at 40, leaving Target5 unmarked.
		DamageTarget1.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
		if(current<=80){
			DamageTarget2.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
		}
		if(current<=60){
			DamageTarget3.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
		}
		if(current<=40) {
			DamageTarget4.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
		}
		if(current<=20){
			DamageTarget5.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
		}
		
		DamageHp.transform.FindChild("Current").GetComponent<UISprite>().fillAmount = current/100;
		DamageHp.transform.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0}%", Mathf.Floor(current));

		yield return new WaitForSeconds(0.3f);
		if(damage<0) damage =0;
		damage = Mathf.Floor(damage);

		for(float i = current; i>=damage; i--){
			
			DamageHp.transform.FindChild("Current").GetComponent<UISprite>().fillAmount = i/100;
			DamageHp.transform.FindChild("Value").GetComponent<UILabel>().text = string.Format("{0}%", Mathf.Floor(i));
			
			if(i <= 80){
				DamageTarget2.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
			}
			if(i <= 60){
				DamageTarget3.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
			}
			if(i <= 40){
				DamageTarget4.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
			}
			if(i <= 20){
				DamageTarget5.transform.FindChild("Back").GetComponent<UISprite>().spriteName = "raid_coin_back01";
			}
			yield return new WaitForSeconds(0.05f);
		}
		DamageText.SetActive(true);

		// After the clamp and floor, damage is 0 when the post-damage percent was below 1 or
		// negative, which swaps the reward box sprite.
		if(damage == 0){
			DamageReward.GetComponent<UISprite>().spriteName = "reword_box_back_B01";
		}

		// These hold text only when Start found the damage reaching the remaining HP; otherwise
		// they were set to empty.
		Text1.SetActive(true);
		Text2.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		
		BottomBtn1.SetActive(true);
		var pos = BottomBtn1.transform.localPosition;
		pos.y = -30;
		BottomBtn1.transform.localPosition = pos;
		pos.y = 30;
		TweenPosition.Begin(BottomBtn1, 0.3f, pos);
		
		BottomBtn2.SetActive(true);
		pos = BottomBtn2.transform.localPosition;
		pos.y = -30;
		BottomBtn2.transform.localPosition = pos;
		pos.y = 30;
		TweenPosition.Begin(BottomBtn2, 0.3f, pos);
	}
	void Update(){

	}

	public void OnBtnClick() {
        // Dispatches on the clicked button's GameObject name. Both buttons close the popup, store
        // the exit type on the object from CFunc.GetUICM, and call ExitGame(true) on the object
        // from CFunc.GetHUDC.
        if(UIButton.current.name.Equals("BossListBtn")) {
			SetActive(false,0);
			CFunc.GetUICM().exitType = EUtil.ExitType.BossRaid;
			CFunc.GetHUDC().ExitGame(true);
		} else if(UIButton.current.name.Equals("GoVillageBtn")) {
			SetActive(false,0);
			CFunc.GetUICM().exitType = EUtil.ExitType.Village;
			CFunc.GetHUDC().ExitGame(true);
		}
    }

	/// <summary>
	/// Escape behaves the same as GoVillageBtn.
	/// </summary>
	public void OnEscapekey(){
		SetActive(false,0);
		CFunc.GetUICM().exitType = EUtil.ExitType.Village;
		CFunc.GetHUDC().ExitGame(true);
	}
}
