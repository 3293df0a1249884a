// 몹 머리 위에 떠올랐다 사라지는 카드 드롭 표시 (골드 표시와 같은 동작)
public class UICard : UIMoney
{
}
