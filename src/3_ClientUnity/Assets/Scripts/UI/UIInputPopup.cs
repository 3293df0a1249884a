/*
 * Coupon-entry popup: it creates itself from a prefab on demand and tracks its single instance
 * through s_inst. On the decide button, it validates the typed text and sends it through the web
 * manager. A coroutine holds an alternative flow that queries the bonus API, parses its JSON
 * result, and either sends the coupon or shows a localized error chosen by CouponErrorText.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIInputPopup : MonoBehaviour
{

    public enum InputType
    {
        Coupon,
    }

    private static UIInputPopup s_inst = null;

    private InputType inputType;

    private static UIInputPopup Inst
    {
        get
        {
            // Instantiating the active prefab runs OnEnable, which fills s_inst, so the getter
            // returns the new instance.
            if (s_inst == null)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIInputPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                go.name = "UIInputPopup";
                CFunc.UIChildAttach(go);

                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    void OnEnable()
    {
        s_inst = this;
    }

    void OnDisable()
    {
        s_inst = null;
    }

    public static bool GetActive()
    {
        if (s_inst == null)
            return false;

        return s_inst.gameObject.activeSelf;
    }

    public static void SetActive(bool bActive, InputType type = InputType.Coupon)
    {
        UIInputPopup inst = null;

        if (bActive)
        {
            inst = UIInputPopup.Inst;
            // Only the input type is recorded; the object is not explicitly activated here.
            inst.inputType = type;
        }
        else
        {
            inst = s_inst;
            // Unity's bool conversion is false for null or destroyed objects, so closing when
            // nothing is open does nothing.
            if (inst == false)
                return;

            // Deactivating first clears s_inst through OnDisable before Destroy completes at frame
            // end.
            if (inst.gameObject.activeSelf)
                inst.gameObject.SetActive(false);

            Destroy(inst.gameObject);
        }
    }

    public static UIInputPopup GetInst()
    {
        return s_inst;
    }

    private static Action<bool> _callback;

    static Dictionary<string, int> _DebugCommandDictionary;

    void Start()
    {
        transform.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_1223");
        transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_1227");
        transform.FindChild("decide").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_970");
        transform.FindChild("Input").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1228");
    }

    void Update()
    {

    }

    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("decide"))
        {
           string text = transform.FindChild("Input").GetComponent<UIInput>().value;
            // Empty input is ignored silently; text with special characters gets an error popup,
            // and the entry is not sent.
            if (string.IsNullOrEmpty(text))
                return;

            if (CFunc.IsContainsSpecialText(text))
            {
                //! 설정창 텍스트 설정
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1226"), (result) => { });
                return;
            }

            UIInput input = transform.FindChild("Input").GetComponent<UIInput>();
            // The field is cleared after sending so the same code is not resubmitted by a second
            // click.
            SingletonMono<Managers>.I.Web.SendCoupon(input.value, 1);
            input.value = string.Empty;
        }
        else if (UIButton.current.name.Equals("closebtn"))
        {
            SetActive(false);
        }
    }

    IEnumerator CouponInput(string text)
    {
        // Waits one fixed-update step before the blocking API call.
        yield return new WaitForFixedUpdate();

        string code = PritavanApi.getBonus(text);
        Debug.Log("code : " + code);
        //! result - success | fail
        JSONObject data = new JSONObject(code);
        // A "result" field, matched case-insensitively against "success", decides between sending
        // the coupon with flag 0 and showing an error built from the "code" field.
        string result = data.GetField("result").str;
        UILoading.SetActive(false);
        if (result.ToLower().Equals("success"))
        {
            UIInput input = transform.FindChild("Input").GetComponent<UIInput>();
            SingletonMono<Managers>.I.Web.SendCoupon(input.value, 0);
            input.value = string.Empty;
        }
        else
        {
            string errcode = data.GetField("code").str;
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), CouponErrorText(errcode), (check) => { });
        }
        yield break;
    }

    string CouponErrorText(string arg)
    {
        // Codes are upper-cased first, so "u6" and "U6" map to the same message. Codes fall into
        // three known groups; anything else shows generic text followed by the code, for example
        // "x9" becomes "...\ncode : X9".
        arg = arg.ToUpper();
        string value = string.Empty;

        switch (arg)
        {
                // 이 계정으로 이미 쿠폰을 사용하셨습니다.
            case "U5":  // 이미 받은 내역이 있을경우   
            case "Y0":  //transaction id 가 이미 있는 경우
            case "F1":  //GoogleScriptUse OK- 이미 사용한 사용자
                value = LangData.Get("Text_1230");
                break;

                // 없는 쿠폰 입니다.
            case "U6":   //쿠폰 번호를 찾을 수 없는에러    
                value = LangData.Get("Text_1229");
                break;

                // 사용기간이 지났습니다.
            case "F0":  // 사용 기간이 지난 쿠폰 - 기간 지났을 경우
            case "F2":  // 이벤트 트랜잭션 코드
                value = LangData.Get("Text_1231");
                break;
            default:
                value = LangData.Get("Text_1241") +
                string.Format("\ncode : {0}", arg);
                break;
        }
        return value;
    }
}
