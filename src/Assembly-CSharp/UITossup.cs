/*
 * Runs a coin toss that decides who starts the next round. The player picks front or back, both
 * buttons lock, and the coin spins for two seconds. When the tween ends, it calls AniEnd, which
 * draws a random side and stores whether the guess matched in
 * Managers.I.Battle.IsNextRoundStartHero. AniEnd then plays the rival's "Call" animation and
 * closes the screen. Like the other UI screens, it is a singleton built from a Resources prefab.
 */
using UnityEngine;
using System.Linq;
using System;
using EUtil;

public class UITossup : MonoBehaviour
{
    static UITossup s_inst = null; // 싱글톤

    public UIButton frontButton;
    public UIButton backButton;
    public UISprite coin;

    /// <summary>
    /// Holds the player's pick between OnBtnClick and AniEnd.
    /// </summary>
    private eTossupType eSelectType;
    public enum eTossupType
    {
        Front,
        Back,
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 속성
    //////////////////////////////////////////////////////////////////////////
    static UITossup Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject go = ((GameObject)Instantiate(Resources.Load("UI/UITossup", typeof(GameObject)),
                    Vector3.zero, Quaternion.identity));

                go.name = "UITossup";
                CFunc.UIChildAttach(go);
                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 활성/삭제
    //////////////////////////////////////////////////////////////////////////
    public static void SetActive(bool bActive)
    {
        UITossup inst = null;
        if (bActive == true)
        {
            inst = Inst;
        }
        else
        {
            inst = s_inst;

            if (inst)
            {
                // Deactivating first lets OnDisable clear s_inst at once, since Destroy is
                // deferred to the end of the frame.
                if (inst.gameObject.activeSelf) inst.gameObject.SetActive(false);
                Destroy(inst.gameObject);
            }
        }

    }

    //////////////////////////////////////////////////////////////////////////
    // 현재 활성화 여부
    //////////////////////////////////////////////////////////////////////////
    public static bool GetActive()
    {
        if (s_inst == null) return false;
        return s_inst.gameObject.activeSelf;
    }

    //////////////////////////////////////////////////////////////////////////
    // 인스턴스가 생기면 싱글톤 변수에 대입
    //////////////////////////////////////////////////////////////////////////
    void OnEnable()
    {
        s_inst = this;
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 파괴시, 싱글톤 변수에 null 대입
    //////////////////////////////////////////////////////////////////////////
    void OnDisable()
    {
        s_inst = null;
    }
    // Use this for initialization
    void Start()
    {
        InitString();
    }
    // Update is called once per frame
    void Update()
    {
    }

    void InitString()
    {

    }
    #region 버튼관련.
    //////////////////////////////////////////////////////////////////////////
    // 버튼 클릭.
    //////////////////////////////////////////////////////////////////////////
    public void OnBtnClick()
    {
        if (UIButton.current.gameObject.name.Equals("FrontBtn"))
        {
            eSelectType = eTossupType.Front;
            // The chosen button's disabled sprite gets the pressed look and the other's gets the
            // normal look, so the pick stays visible after both buttons are disabled.
            frontButton.disabledSprite = frontButton.pressedSprite;
            backButton.disabledSprite = frontButton.normalSprite;
        }
        else if (UIButton.current.gameObject.name.Equals("BackBtn"))
        {
            eSelectType = eTossupType.Back;
            frontButton.disabledSprite = frontButton.normalSprite;
            backButton.disabledSprite = frontButton.pressedSprite;
        }

        // Disabling both buttons allows only one pick per toss.
        frontButton.isEnabled = false;
        backButton.isEnabled = false;

        AniStart();
    }
    #endregion

    public void AniStart()
    {
        TweenRotation tween = TweenRotation.Begin(coin.gameObject, 2, Quaternion.Euler(new Vector3(1, 1, 1)));
        tween.from = new Vector3(0, 0, 0);
        tween.to = new Vector3(90, 0, 0);
        tween.duration = 2;
        tween.style = UITweener.Style.Once;
        // The tween sends AniEnd by name to this object when it finishes, so renaming AniEnd
        // breaks the callback.
        tween.callWhenFinished = "AniEnd";
        tween.eventReceiver = this.gameObject;
    }

    public void AniEnd()
    {
        // Random.Range with ints excludes the maximum, so it yields 0 or 1, which maps to Front or
        // Back with equal chance.
        eTossupType eType = (eTossupType)UnityEngine.Random.Range(0, 2);
        Debug.Log("Tossup result = " + eType.ToString());
        // A match, such as a pick of Back and a roll of 1, sets IsNextRoundStartHero to true.
        bool result = (eSelectType == eType);

        Managers.I.Battle.IsNextRoundStartHero = result;

        if (Managers.I.Mob.Rival)
        {
            Managers.I.Mob.Rival.SetRivalAni("Call");
        }

        // Closing destroys this object, so it must stay the last step.
        SetActive(false);
    }
}
