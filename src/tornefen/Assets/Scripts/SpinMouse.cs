/*
 * With exactly one touch, dragging 20 pixels right at speed 0.5 turns the object −10 degrees about
 * local Y. _lastPos updates on each such frame.
 */
using UnityEngine;

// 터치 드래그로 모델을 돌린다.
public class SpinMouse : MonoBehaviour
{
    public float speed = 0.5f;
    Vector2 _lastPos;

    void Update()
    {
        if (Input.touchCount != 1)
            return;

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Moved)
            transform.localRotation = transform.localRotation * Quaternion.Euler(0f, (_lastPos.x - touch.position.x) * speed, 0f);
        _lastPos = touch.position;
    }
}
