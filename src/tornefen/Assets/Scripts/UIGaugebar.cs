/*
 * Keeps an NGUI slider over a mob. Each LateUpdate sets the slider to HP over MaxHP and maps the
 * mob's top dummy, or its root, from the world camera's viewport onto the GUI camera. It destroys
 * the bar once the mob is gone or dead.
 */
using UnityEngine;

public class UIGaugebar : MonoBehaviour
{
    GameObject _target = null;
    Body _body = null;
    Camera _worldCam = null;
    Camera _guiCam = null;

    // 따라다닐 적 몹
    public void Setup(GameObject target)
    {
        _target = target;
        _body = target.GetComponent<Body>();
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    void LateUpdate()
    {
        if (!_target || _body.IsDie)
        {
            Destroy(gameObject);
            return;
        }

        GetComponent<UISlider>().value = _body.Stat.HP / _body.Stat.MaxHP;

        _worldCam = NGUITools.FindCameraForLayer(_target.layer);
        _guiCam = NGUITools.FindCameraForLayer(gameObject.layer);
        if (_worldCam == null || _guiCam == null)
            return;

        Transform top = _body.effect_dummy_top ? _body.effect_dummy_top : _target.transform;
        Vector3 pos = _guiCam.ViewportToWorldPoint(_worldCam.WorldToViewportPoint(top.position));
        // z is zeroed, dropping the depth that ViewportToWorldPoint carried over from the viewport
        // point.
        pos.z = 0f;
        transform.position = pos;
    }
}
