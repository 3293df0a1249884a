// Stand-in for the Pritavan coupon service (the HTTP call that checks a coupon code): no service here, so every code is answered as not found ("U6").
public static class PritavanApi
{
	public static string getBonus(string couponCode)
	{
		return "{\"result\":\"fail\",\"code\":\"U6\"}";
	}
}
