using UnityEngine;

/// <summary>
/// Holds child transforms assigned in the Inspector and has no behaviour of its own.
/// </summary>
public class UIItem3 : MonoBehaviour
{
    public Transform[] ChildTrans;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
