using UnityEngine;

public class UIHero : MonoBehaviour
{
    // HUD 영웅 버튼 hero0 ~ hero3
    public enum TOUCHTYPE
    {
        HERO0,
        HERO1,
        HERO2,
        HERO3,
    }
}
