// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4): analytics that keeps and sends nothing.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public string bundleVersion;

	public void LogScreen(string title) { }
	public void LogEvent(string category, string action, string label, long value) { }
	public void LogItem(string transactionId, string name, string sku, string category, double price, long quantity) { }
}
