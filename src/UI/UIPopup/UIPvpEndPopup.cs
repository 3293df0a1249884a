/*
 * Shows the result of a PvP duel season as a popup loaded from a Resources prefab. The static
 * SetActive(true) creates the popup and attaches it under the UI root. Start then fills the labels
 * from the user's previous duel rank, percent, score and weekly reward, and a coroutine plays an
 * opening effect before it shows the content. OnEnable sets the static s_inst and OnDisable clears
 * it, so the static accessors see the popup only while its object is enabled. Closing destroys the
 * whole object, and the next open loads a new copy.
 */
using UnityEngine;
using System.Collections;

public class UIPvpEndPopup : MonoBehaviour {
    #region singleton
    private static UIPvpEndPopup s_inst = null;

    private static UIPvpEndPopup Inst {
        get {
            if(s_inst == null) {
                // Inst never assigns s_inst itself. It relies on OnEnable running during
                // Instantiate, so a prefab saved inactive would make Inst return null.
                GameObject inst = Instantiate( Resources.Load( "UI/UIPvpEndPopup", typeof(GameObject) ), Vector3.zero, Quaternion.identity ) as GameObject;
                inst.name = "UIPvpEndPopup";

                CFunc.UIChildAttach( inst );
                inst.gameObject.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
                inst.gameObject.transform.localScale = Vector3.one;
            }

            return s_inst;
        }
    }

    private void OnEnable() {
        s_inst = this;
    }

    private void OnDisable() {
        s_inst = null;
    }

    public static bool GetActive() {
        if(s_inst == null) {
            return false;
        }

        return s_inst.gameObject.activeSelf;
    }

    public static void SetActive( bool bActive ) {
        UIPvpEndPopup inst = null;

        if(bActive == true) {
            inst = UIPvpEndPopup.Inst;
        }
        else {
            inst = UIPvpEndPopup.s_inst;

            if(inst) {
                // Deactivating first runs OnDisable at once, which clears s_inst before Destroy
                // takes effect at the end of the frame, so GetActive reports false straight away.
                if(inst.gameObject.activeSelf == true) {
                        inst.gameObject.SetActive( false );
                }
                Destroy( inst.gameObject );
            }
        }
    }

    public static UIPvpEndPopup GetInst() {
        return s_inst;
    }
    #endregion

    private void Start() {
        Managers.I.Sound.EffectSoundPlay( CM_SOUND.SFX_Popup );

        // 팝업 초기화
        Transform trans = transform.FindChild( "main" );

        (trans.FindChild( "Title" ).GetComponent<UILabel>()).text = LangData.Get( "Text_631" );
        (trans.FindChild( "Desc" ).GetComponent<UILabel>()).text = LangData.Get( "Text_632" );
        (trans.FindChild( "CloseBtn" ).FindChild( "Label" ).GetComponent<UILabel>()).text = LangData.Get( "Text_48" );

        Transform trans2 = trans.FindChild( "Rank" );
        (trans2.FindChild( "Name" ).GetComponent<UILabel>()).text = LangData.Get( "Text_318" );
        (trans2.FindChild( "Value" ).GetComponent<UILabel>()).text = string.Format( "{0}{1}({2}%)", Managers.I.UserInfo.BeforeDuelRanking, LangData.Get( "Text_1089" ), Managers.I.UserInfo.BeforeDuelPercent );

        Transform trans3  = trans.FindChild( "DuelScore" );
        (trans3.FindChild( "Name" ).GetComponent<UILabel>()).text = LangData.Get( "Text_567" );
        (trans3.FindChild( "Value" ).GetComponent<UILabel>()).text = string.Format( "{0}{1}", Managers.I.UserInfo.BeforeDuelScore, LangData.Get( "Text_1090" ) );

        Transform trans4 = trans.FindChild( "Reward" );
        (trans4.FindChild( "Name" ).GetComponent<UILabel>()).text = LangData.Get( "Text_633" );
        (trans4.FindChild( "Label" ).GetComponent<UILabel>()).text = string.Format( "{0}{1}", Managers.I.UserInfo.BeforeDuelRanking, LangData.Get("Text_1089") );
        
        // Both lookups go through .Value, so a grade with no weekly reward entry, or an index with
        // no reward info, throws here. The prize list also needs at least two entries: the first
        // is shown under Ohoo and the second under Fame.
        DuelWeeklyRewardData.DuelWeeklyRewardInfo? DuelWeeklyRewardInfo = DuelWeeklyRewardData.I.GetDuelWeeklyRewardInfo( Managers.I.UserInfo.BeforeDuelGrade );
        RewardData.RewardInfo? RewardInfo = RewardData.I.GetRewardInfo( DuelWeeklyRewardInfo.Value.RewardIndex );
        (trans4.FindChild( "Ohoo" ).FindChild( "Label" ).GetComponent<UILabel>()).text = RewardInfo.Value.PrizeDatas[0].Value.ToString();
        (trans4.FindChild( "Fame" ).FindChild( "Label" ).GetComponent<UILabel>()).text = RewardInfo.Value.PrizeDatas[1].Value.ToString();

        // The content stays hidden until ShowPopup reveals it, so the labels set above appear
        // together with the effect.
        trans.gameObject.SetActive( false );

        StartCoroutine( ShowPopup() );
    }

    IEnumerator ShowPopup() {
        GameObject effect = Instantiate( Resources.Load( "Effect/ui_popup", typeof( GameObject )) ) as GameObject;
        effect.name = "ui_popup";
        effect.transform.parent = transform;
        effect.transform.localScale = Vector3.one;
        effect.transform.localPosition = Vector3.zero;

        // The quarter-second wait lets the opening effect play before the content appears.
        yield return new WaitForSeconds( 0.25f );
        transform.FindChild("main").gameObject.SetActive( true );
    }

    void Update() {
    }

    public void OnBtnClick() {
        // Only the button named CloseBtn is handled. Any other button routed here does nothing.
        if(UIButton.current.name.Equals( "CloseBtn" )) {
            UIPvpEndPopup.SetActive( false );
        }
    }
}
