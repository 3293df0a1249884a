using System.Collections;
using UnityEngine;

// 포획 이펙트: 잠시 뒤 포획 결과를 반영하고 카메라 포획 연출을 끝낸다.
public class CaptureTime : MonoBehaviour
{
    public float fTime = 2.0f;

    public void Init(Vector3 pos, bool isSuccess)
    {
        transform.position = pos;
        StartCoroutine(CaptureEnd(isSuccess));
    }

    private IEnumerator CaptureEnd(bool isSuccess)
    {
        yield return new WaitForSeconds(fTime);

        Body mob = SingletonMono<Managers>.I.Mob.CheckClickMob;
        if (isSuccess && mob != null && !mob.IsDie)
        {
            // 포획한 몹은 드롭 영웅이 되고 전장에서 빠진다.
            SingletonMono<Managers>.I.Mob.NowBattleDropHero.Add(mob);
            CFunc.GetHUDC().SetCard(mob.gameObject);
            SingletonMono<Managers>.I.Mob.DeleteHpMark(mob.name);
            mob.SetDie(null, false, EUtil.DieState.CommonDie);
        }

        Camera.main.GetComponent<CameraEvent>().CaptureEndEvent();
        Destroy(gameObject);
    }
}
