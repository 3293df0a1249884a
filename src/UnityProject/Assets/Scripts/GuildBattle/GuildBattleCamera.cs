/*
 * Lets the player scroll the guild battle camera sideways by dragging one finger. The camera keeps
 * sliding after release at a slowing speed, and a short tap on a player model counts as a
 * selection. The x position is kept within fMinX..fMaxX, and a tapped player's x becomes the
 * camera's target in an iTween move. CurrentCameraType snaps the camera to a preset x, and setting
 * it to BattleInfoUI turns off all touch handling in Update. The start, move and end phases of a
 * touch share state across frames through dragOrigin, lastMoveX, totalMoveX and szMyHouseClick.
 */
using StansAssets.Animation;
using UnityEngine;

public class GuildBattleCamera : MonoBehaviour
{
    public enum CameraType
    {
        BattleUI,
        BattleInfoUI
    }

    private CameraType currentType;

    public CameraType CurrentCameraType
    {
        get { return currentType; }
        // Setting the type moves only the camera's x. BattleUI goes to fMinX, and BattleInfoUI
        // goes to fBattleInfoX (-30), which lies outside the drag range.
        set
        {
            currentType = value;
            switch (currentType)
            {
                case CameraType.BattleUI:
                    Vector3 vPos = transform.position;
                    vPos.x = fMinX;
                    transform.position = vPos;
                    break;
                case CameraType.BattleInfoUI:
                    Vector3 vPos2 = transform.position;
                    vPos2.x = fBattleInfoX;
                    transform.position = vPos2;
                    break;
            }
        }
    }
    
    /// <summary>
    /// fMinX gets no value in this class, so it stays 0 and the drag range is x 0 to 62.
    /// </summary>
    private float fBattleInfoX = -30f;
    private float fMinX;
    private float fMaxX = 62;

    private string _cameraString = string.Empty;

    private Vector3 dragOrigin;
    private float dragSpeed = 3f;

    private bool isDragging = false;
    private bool isScroll = false;
    /// <summary>
    /// scrollMoveX is the amount taken off the release speed and grows by 0.01 each inertia frame.
    /// lastMoveX is the latest per-frame move, and totalMoveX is the sum of moves in the current
    /// touch.
    /// </summary>
    private float scrollMoveX = 0;
    private float lastMoveX = 0;
    private float totalMoveX = 0;

    private string szMyHouseClick = string.Empty;

    
    private void Start()
    {
    }

    private void Update()
    {
        // The info view takes no touch input.
        if (currentType == CameraType.BattleInfoUI)
        {
            return;
        }
        
        // Touches are also ignored while the guild battle UI is open in any state other than
        // Default or PlayerInfo.
        if (UIGuildBattle.GetActive() && UIGuildBattle.GetInst().CurrentUIState != UIGuildBattle.BattleUIState.Default &&
            UIGuildBattle.GetInst().CurrentUIState != UIGuildBattle.BattleUIState.PlayerInfo)
        {
            return;
        }
        
        // 터치가 한곳일때
        if (Input.touchCount == 1)
        {
            // 터치 시작
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // A new touch cancels inertia and resets the move totals.
                totalMoveX = 0;
                lastMoveX = 0;
                isScroll = false;

                Touch t = Input.GetTouch(0);
                vPickPos.Set(t.position.x, t.position.y, 0);
                dragOrigin = vPickPos;

                // Outside UI, the touch stops any MoveTargetCharacter tween and remembers the
                // parent name of a touched player as a tap candidate.
                if (CFunc.IsUITouch(vPickPos) == false)
                {
                    // UI 터치가 아닐 경우
                    StansAssets.Animation.iTween.Stop(gameObject);

                    RaycastHit hit;
                    if (CFunc.IsGuildBattlePlayerTouch(Input.mousePosition, out hit))
                    {
                        szMyHouseClick = hit.transform.parent.name;
                    }
                }
            }
            // 터치 중
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // 이동한 위치 찾기
                Touch t = Input.GetTouch(0);
                vPickPos.Set(t.position.x, t.position.y, 0);
                // Both points are turned into world space and the camera moves by the negative x
                // difference, so the scene follows the finger. dragOrigin is then reset, making
                // each step a per-frame delta.
                Vector3 cPosNow = Camera.main.ScreenToWorldPoint(vPickPos);
                Vector3 cPosBegin = Camera.main.ScreenToWorldPoint(dragOrigin);
                Vector3 m_bPos = cPosNow - cPosBegin;
                lastMoveX = -m_bPos.x;

                if (lastMoveX != 0)
                {
                    Vector3 speed = new Vector3(lastMoveX, 0.0f, 0.0f);
                    transform.Translate(speed, Space.World);
                    transform.position = MovePosMinMax(transform.position);

                    totalMoveX = totalMoveX + lastMoveX;
                }

                // Two world units of total drag cancel the tap candidate.
                if (Mathf.Abs(totalMoveX) >= 2.0f)
                {
                    szMyHouseClick = string.Empty;
                }

                dragOrigin = vPickPos;
            }
            // 터치가 끝났을 경우
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                totalMoveX = 0;

                Touch t = Input.GetTouch(0);
                vPickPos.Set(t.position.x, t.position.y, 0);
                
                if (CFunc.IsUITouch(vPickPos) == false)
                {
                    RaycastHit hit;
                    if (szMyHouseClick != string.Empty
                        && CFunc.IsGuildBattlePlayerTouch(Input.mousePosition, out hit))
                    {
                        // A tap counts only when the release hits the same player object the touch
                        // started on. The characters of its name from index 5 on are parsed as the
                        // player index, and int.Parse throws if they are not a number.
                        if (hit.transform.parent.name.Equals(szMyHouseClick))
                        {
                            string strName = hit.transform.parent.name;
                            int iIndex = int.Parse(strName.Substring(5));

                            MoveTargetCharacter(hit.transform.parent);

                            if (UIGuildBattle.GetActive())
                            {
                                UIGuildBattle.GetInst().TouchPlayer(iIndex);
                            }
                        }
                    }
                    else if (Mathf.Abs(lastMoveX) != 0)
                    {
                        // A release after movement starts inertia from the last per-frame move,
                        // whether or not it lands on UI.
                        scrollMoveX = 0;
                        isScroll = true;
                    }
                }
                else
                {
                    if (Mathf.Abs(lastMoveX) != 0)
                    {
                        scrollMoveX = 0;
                        isScroll = true;
                    }
                }
            }
        }

        // Each inertia frame moves the camera by the last speed, reduced toward zero by
        // scrollMoveX, and that result becomes the next speed, so the slowdown grows. Starting
        // from 0.5 the moves are 0.5, 0.49, 0.47, 0.44 and so on, stopping once the sign would
        // flip.
        if (isScroll)
        {
            float tLxSpeed = lastMoveX;
            if (tLxSpeed < 0)
            {
                tLxSpeed += scrollMoveX;
                if (tLxSpeed > 0)
                {
                    isScroll = false;
                    return;
                }
            }
            else
            {
                tLxSpeed -= scrollMoveX;
                if (tLxSpeed < 0)
                {
                    isScroll = false;
                    return;
                }
            }

            scrollMoveX += 0.01f;

            Vector3 scrSpeed = new Vector3(tLxSpeed, 0.0f, 0.0f);
            lastMoveX = tLxSpeed;
            transform.Translate(scrSpeed, Space.World);
            transform.position = MovePosMinMax(transform.position);
        }

        _cameraString = "camera Pos =>" + Camera.main.transform.position;
    }

    private Vector3 vPickPos = Vector3.zero;

    /// <summary>
    /// Values outside the range are pulled 0.05 inside the bound, e.g. 63 becomes 61.95 and -1
    /// becomes 0.05 when fMinX is 0. Values in range pass through unchanged.
    /// </summary>
    private Vector3 MovePosMinMax(Vector3 vPos)
    {
        if (vPos.x < fMinX)
        {
            vPos.x = fMinX + 0.05f;
        }

        if (vPos.x > fMaxX)
        {
            vPos.x = fMaxX - 0.05f;
        }

        return vPos;
    }

    private void touchMove()
    {
    }

    /// <summary>
    /// Moves only the camera's x to the character's x, clamped to fMinX..fMaxX, over 1.5 seconds; a
    /// new touch stops this tween.
    /// </summary>
    public void MoveTargetCharacter(Transform characterPos)
    {
        float xPos = Mathf.Max(characterPos.position.x, fMinX);
        xPos = Mathf.Min(xPos, fMaxX);

        Vector3 targetPos = gameObject.transform.position;
        targetPos.x = xPos;

        iTween.MoveTo(
            gameObject, iTween.Hash("position", targetPos, "time", 1.5f));
    }
}
