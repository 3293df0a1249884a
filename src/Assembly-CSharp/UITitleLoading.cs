/*
 * Shows the title loading screen as a lazily created singleton and moves on to the lobby login
 * stage once loading is done. Start fades the camera in, requests the map data and shows the
 * progress bar, and other code reports progress through SetProgressValue. Update polls the
 * resource and UI text load flags each frame. When both are set, it sets up the shop once, and
 * NextScene then waits for the shop to report that it has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using EUtil;

public class UITitleLoading : MonoBehaviour
{
    public enum LoadingType
    {
        Data,
        Resouce
    }
    public GameObject progressBar;  // 로딩바 Object
    public UITexture tex;
    /// <summary>
    /// Set by OnEnable and cleared by OnDisable, so it is non-null only while an instance is
    /// active.
    /// </summary>
    static UITitleLoading s_inst = null; // 싱글톤
    public UISprite progressFore;
    public UILabel progressCount;
    public UITexture Bg;
    /// <summary>
    /// Latches to true on the first frame that loading is complete, so the shop setup and scene
    /// change run only once; OnEscapekey also returns it.
    /// </summary>
    bool isCanLogin = false;
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 속성
    //////////////////////////////////////////////////////////////////////////
    static UITitleLoading Inst
    {
        get
        {
            // Instantiating the active prefab runs OnEnable at once, which assigns s_inst, so the
            // getter returns the new instance without looking it up.
            if (s_inst == null)
            {
                GameObject go = ((GameObject)Instantiate(Resources.Load("UI/UITitleLoading", typeof(GameObject)), 
                    Vector3.zero, Quaternion.identity));

                go.name = "UITitleLoading";
                CFunc.UIChildAttach(go);
                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    public static bool GetActive()
    {
        if (s_inst == null) return false;
        return s_inst.gameObject.activeSelf;
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 얻어오기
    //////////////////////////////////////////////////////////////////////////
    public static UITitleLoading GetInst()
    {
        return s_inst;
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 활성/삭제
    //////////////////////////////////////////////////////////////////////////
    public static void SetActive(bool bActive)
    {
        UITitleLoading inst = null;
        if (bActive == true)
        {
            inst = Inst;
        }
        else
        {
            inst = s_inst;
            if (inst)
            {
                // Deactivating first runs OnDisable now and clears s_inst right away, because
                // Destroy only takes effect at the end of the frame.
                if (inst.gameObject.activeSelf) inst.gameObject.SetActive(false);
                Destroy(inst.gameObject);
            }
        }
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
        Camera.main.GetComponent<SceneFade>().FadeIn();
        Managers.I.ReadData.LoadXMLData(DataType.Map, "Map_data");

        if (!progressBar.activeSelf)
        {
            progressBar.SetActive(true);
        }

        CFunc.eUIMode = UIMode.Login;
        // Only Korean shows the texture; English and every other language hide it.
        if (CFunc.GetOption().gameOption.Language == Language.Korean)
        {
            tex.gameObject.SetActive(true);
        }
        else if (CFunc.GetOption().gameOption.Language == Language.English)
        {
            tex.gameObject.SetActive(false);
        }
        else
        {
            tex.gameObject.SetActive(false);
        }


    }
    // Update is called once per frame
    void Update()
    {
        if (Managers.I.ResLoad.LoadedResource == true && Managers.I.ReadData.Text_UI == true && isCanLogin == false)
        {
            isCanLogin = true;

            Managers.I.ShopMgr.SetupShop();
            StartCoroutine(NextScene());
        }
    }
    IEnumerator NextScene()
    {
                            // Checks again every half second; while the shop is not loaded, it
                            // starts a fresh NextScene coroutine instead of looping.
                            yield return new WaitForSeconds(0.5f);

        if( Managers.I.ShopMgr.isLoaded == true )
        {
                        Managers.I.Stage.Next(MapType.LobbyLogin, "LobbyLogin", BGType.Black);    // 다음 스테이지
                        yield break;
        }
        StartCoroutine(NextScene());
    }

    /// <summary>
    /// Goes through s_inst rather than Inst, so the loading screen must already be active when this
    /// is called.
    /// </summary>
    public static void SetProgressValue(float current, LoadingType lType)
    {
        s_inst.SetValue(current, lType);
    }

    public void SetValue(float current, LoadingType lType)
    {
        // 정보 업데이트
        progressFore.fillAmount = current;

        // The cast truncates, so 0.456 fills 45.6% of the bar but prints "45%".
        int nPercent = (int)(current*100);
        string szPercent = string.Empty;
        szPercent = string.Format("{0}%", nPercent);

        progressCount.text = szPercent;
    }

    public bool OnEscapekey()
    {
        return isCanLogin;
    }
}
