public static class TypeCS
{
	// CFunc.GetBodyDummy 의 번호 (effect_dummy_00, 01, 02, top 순)
	public static class DummyStatus
	{
		public const int DUMMY_TOP = 3;
	}
}
