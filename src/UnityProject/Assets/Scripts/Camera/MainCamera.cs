/*
 * Moves the battle camera each frame by blending from its pose at the last Move toward an anchor
 * plus an offset, and adds a brief shake. The public slot and effect methods only choose the
 * anchor, offset and time. Home goes to the transform saved by SettingCamera, so SettingCamera
 * must run first: Move reads t.position, and tHome is null until then.
 */
using UnityEngine;

// 전투 카메라: 기준점을 바라보며 슬롯 선택/스킬 연출 위치로 옮겨가고, 피격 때 흔들린다.
public class MainCamera : MonoBehaviour
{
    // 따라가며 바라보는 대상 (null이면 마지막 기준점에 머문다)
    public Transform target { get; set; }

    // 전투 대기 시점 (아군 중앙 기준)
    private static readonly Vector3 vHomeOffset = new Vector3(0f, 8f, -14f);
    // 스킬 고를 때 영웅 앞으로 다가간 시점
    private static readonly Vector3 vSlotOffset = new Vector3(0f, 3f, -6f);
    // 스킬 카메라 연출 0~14의 기준점에서의 위치
    private static readonly Vector3[] vEffectOffsets =
    {
        new Vector3(0f, 2f, -5f), new Vector3(3f, 2f, -5f), new Vector3(0f, 12f, -18f), new Vector3(-6f, 4f, -10f),
        new Vector3(-3f, 2f, -5f), new Vector3(6f, 4f, -10f), new Vector3(0f, 1f, -4f), new Vector3(4f, 1f, -3f),
        new Vector3(0f, 16f, -10f), new Vector3(0f, 3f, -20f), new Vector3(-4f, 1f, -3f), new Vector3(2f, 5f, -4f),
        new Vector3(-2f, 5f, -4f), new Vector3(5f, 3f, 0f), new Vector3(-5f, 3f, 0f)
    };

    private Transform tHome;
    /// <summary>
    /// vFromPos and vFromLook hold the pose at the last Move, so a new move starts from wherever
    /// the camera is, even mid-blend.
    /// </summary>
    private Vector3 vAnchor, vOffset, vPos, vLook, vFromPos, vFromLook;
    private float fMoveTime, fMoveDuration, fShakeTime;

    public bool GrayScale { get; private set; }

    private void Update()
    {
        // While following, the blend's end point moves with the target; with target null the
        // anchor stays where Move left it.
        if (target != null)
        {
            vAnchor = target.position;
        }

        fMoveTime += Time.deltaTime;
        // With a 0.3 s move and 0.1 s elapsed, k = 1/3. Vector3.Lerp clamps k above 1, so after
        // the blend the camera rests on the anchor, and a zero duration jumps there at once.
        float k = fMoveDuration > 0f ? fMoveTime / fMoveDuration : 1f;
        vPos = Vector3.Lerp(vFromPos, vAnchor + vOffset, k);
        vLook = Vector3.Lerp(vFromLook, vAnchor, k);

        Vector3 vShake = Vector3.zero;
        if (fShakeTime > 0f)
        {
            fShakeTime -= Time.deltaTime;
            // The shake moves only the position, by up to 0.2 on x and y, not the look point, and
            // lasts until fShakeTime runs out.
            vShake = new Vector3(Mathf.Sin(Time.time * 80f), Mathf.Cos(Time.time * 70f), 0f) * 0.2f;
        }

        transform.position = vPos + vShake;
        transform.LookAt(vLook);
    }

    // 현재 시점에서 기준점 t(+offset)로 fTime 동안 옮겨간다. bFollow면 t를 계속 따라간다.
    private void Move(Transform t, bool bFollow, Vector3 offset, float fTime)
    {
        vFromPos = vPos;
        vFromLook = vLook;
        vAnchor = t.position;
        // A non-following move fixes the anchor at t's position now; clearing target also stops
        // Update from overwriting vAnchor.
        target = bFollow ? t : null;
        vOffset = offset;
        fMoveTime = 0f;
        fMoveDuration = fTime;
    }

    private void Home(float fTime) { Move(tHome, true, vHomeOffset, fTime); }

    /// <summary>
    /// Follows the hero that GetHero returns for CFunc.GetHeroSlot(nSlot), using the close
    /// vSlotOffset view and a 0.3 s blend.
    /// </summary>
    private void SlotMove(int nSlot) { Move(Managers.I.Mob.GetHero(CFunc.GetHeroSlot(nSlot)).transform, true, vSlotOffset, 0.3f); }

    // 대상이 없는 연출은 아군 중앙을 기준으로 한다.
    private void StartEffect(int nId, Transform owner, float fTime, bool bDash) { Move(owner ?? tHome, bDash, vEffectOffsets[nId], fTime); }

    /// <summary>
    /// Here bDash picks only the return time: 0.2 s if true, else 0.5 s. In StartEffect it decides
    /// whether the anchor follows the owner.
    /// </summary>
    private void EndEffect(bool bDash) { Home(bDash ? 0.2f : 0.5f); }

    // 전투 시작: target(아군 중앙)을 기준으로 바로 자리 잡는다.
    public void SettingCamera()
    {
        tHome = target;
        Move(tHome, true, vHomeOffset, 0f);
        // Update is called directly so the transform is placed now rather than on the next frame.
        Update();
    }

    public void CameraShake() { fShakeTime = 0.3f; }

    public void SetGrayScaleEffect(bool bOn) { GrayScale = bOn; }

    public void SlotZeroMove() { SlotMove(0); }
    public void SlotOneMove() { SlotMove(1); }
    public void SlotTwoMove() { SlotMove(2); }
    public void SlotThreeMove() { SlotMove(3); }
    public void SlotEndMove() { Home(0.3f); }

    public void EndCameraEffectBattleReady() { Home(0.3f); }
    public void EndCameraEffectBackZoomIn() { Home(0.5f); }

    /// <summary>
    /// Effects 0, 1, 4, 6, 7 and 10 to 14 anchor on the owner, or on home if owner is null; effects
    /// 2, 3, 5, 8 and 9 always anchor on home.
    /// </summary>
    public void StartCameraEffect0(Transform owner, float fTime, bool bDash) { StartEffect(0, owner, fTime, bDash); }
    public void StartCameraEffect1(Transform owner, float fTime, bool bDash) { StartEffect(1, owner, fTime, bDash); }
    public void StartCameraEffect2(float fTime, bool bDash) { StartEffect(2, null, fTime, bDash); }
    public void StartCameraEffect3(float fTime, bool bDash) { StartEffect(3, null, fTime, bDash); }
    public void StartCameraEffect4(Transform owner, float fTime, bool bDash) { StartEffect(4, owner, fTime, bDash); }
    public void StartCameraEffect5(float fTime, bool bDash) { StartEffect(5, null, fTime, bDash); }
    public void StartCameraEffect6(Transform owner, float fTime, bool bDash) { StartEffect(6, owner, fTime, bDash); }
    public void StartCameraEffect7(Transform owner, float fTime, bool bDash) { StartEffect(7, owner, fTime, bDash); }
    public void StartCameraEffect8(float fTime, bool bDash) { StartEffect(8, null, fTime, bDash); }
    public void StartCameraEffect9(float fTime, bool bDash) { StartEffect(9, null, fTime, bDash); }
    public void StartCameraEffect10(Transform owner, float fTime, bool bDash) { StartEffect(10, owner, fTime, bDash); }
    public void StartCameraEffect11(Transform owner, float fTime, bool bDash) { StartEffect(11, owner, fTime, bDash); }
    public void StartCameraEffect12(Transform owner, float fTime, bool bDash) { StartEffect(12, owner, fTime, bDash); }
    public void StartCameraEffect13(Transform owner, float fTime, bool bDash) { StartEffect(13, owner, fTime, bDash); }
    public void StartCameraEffect14(Transform owner, float fTime, bool bDash) { StartEffect(14, owner, fTime, bDash); }

    /// <summary>
    /// Every end call does the same thing, returning home through EndEffect; the effect number is
    /// not used.
    /// </summary>
    public void EndCameraEffect0(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect1(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect2(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect3(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect4(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect5(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect6(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect7(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect8(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect9(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect10(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect11(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect12(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect13(bool bDash) { EndEffect(bDash); }
    public void EndCameraEffect14(bool bDash) { EndEffect(bDash); }
}
