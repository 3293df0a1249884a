public static class Common
{
	/// <summary>
	/// Changing this number does not change Unity's layer list, so the two must agree.
	/// </summary>
	public const int LAYER_HUD = 5;	// Unity 기본 UI 레이어
}
