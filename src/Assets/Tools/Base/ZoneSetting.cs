using UnityEngine;

//# 던전 연출 셋팅
//  적 들어오는 위치, 적 캐릭 사이 간격 셋팅
//  맵 움직임 트리거 오브젝트 참조

public class ZoneSetting : MonoBehaviour
{
    public GameObject BeforeBattleTrigger;
    public Transform[] HeroSp = new Transform[4];
    public bool isToolMove = false; // 툴에서 배틀맵 확인하기 위한 트리거
    public float moveSpeed = 1f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // While running, the battle info panel is closed and its button disabled. Other modes
        // re-enable it, and each write happens only when the state differs.
        if (CFunc.eGameMode == EUtil.GameMode.RunReady || CFunc.eGameMode == EUtil.GameMode.Run)
        {
            if (UIBattleInfo.GetActive())
            {
                UIBattleInfo.SetActive(false);
            }
            if (CFunc.GetHUDC().Battleinfobtn.GetComponent<UIButton>().isEnabled)
            {
                CFunc.GetHUDC().Battleinfobtn.GetComponent<UIButton>().isEnabled = false;
            }
        }
        else
        {
            if (!CFunc.GetHUDC().Battleinfobtn.GetComponent<UIButton>().isEnabled)
            {
                CFunc.GetHUDC().Battleinfobtn.GetComponent<UIButton>().isEnabled = true;
            }
        }
    }

    private void FixedUpdate()
    {
        if (CFunc.eGameMode == EUtil.GameMode.Run || isToolMove)
        {
            // In FixedUpdate, Time.deltaTime is the fixed step, so moveSpeed 1 turns the map -1
            // degree per second about its local x axis.
            transform.Rotate(Vector3.right, moveSpeed * -1f * Time.deltaTime);
        }
    }
}
