/*
 * Shows rewarded video ads through Unity Ads, falling back to AdColony, and reports a watched ad
 * to the game server. Initialize must run first: it starts Unity Ads when the platform supports
 * it, registers the Unity result callback, configures AdColony with the three zone keys and
 * subscribes to AdColony's finish event. ShowVideo stores the zone, piece index and difficulty in
 * fields that both completion callbacks later read, so only the latest request is rewarded.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public enum AdsZoneType
    {
        None,
        NormalDungeon,
        PieceDungeon,        
        DailyDungeon,        
    }

    private string unityAdsID = "YOUR_UNITY_ADS_GAME_ID";
    private bool unityAdsTest = false;
    ShowOptions options = new ShowOptions();

    string appId = "YOUR_ADCOLONY_APP_ID";
    string normal_zone_key = "YOUR_ADCOLONY_NORMAL_ZONE_ID";
    string piece_zone_key = "YOUR_ADCOLONY_PIECE_ZONE_ID";    
    string daily_zone_key = "YOUR_ADCOLONY_DAILY_ZONE_ID";
    string version = "1.1";

    /// <summary>
    /// Set to the requested zone only when a provider actually starts an ad; otherwise it stays
    /// None.
    /// </summary>
    private AdsZoneType currentZoneType;
    private int currentDifficult;
    private int currnetPieceIndex;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Initialize()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(unityAdsID, unityAdsTest);
            options.resultCallback = HandleShowResult;
        }
        
        string[] zoneIDs = {normal_zone_key, piece_zone_key, daily_zone_key };
        AdColony.Configure(version, appId, zoneIDs);
        AdColony.OnVideoFinished += OnVideoFinished;
    }

	public void Delete()
	{
	}

    public bool IsReady(AdsZoneType type)
    {
        string zoneID = GetAdColonyZoneKey(type);

        Debug.Log("Advertisement.isInitialized : " + Advertisement.isInitialized);
        Debug.Log("Advertisement.IsReady() : " + Advertisement.IsReady());
        Debug.Log("AdColony.IsVideoAvailable(zoneID) : " + AdColony.IsVideoAvailable(zoneID));

        return (Advertisement.isInitialized && Advertisement.IsReady() ) || AdColony.IsVideoAvailable(zoneID) ;
    }

    public void ShowVideo(AdsZoneType type, int pieceDIndex = 0, int difficult = 0)
    {
		// Reset first so that a request no provider can serve leaves no earlier zone behind for a
		// late callback.
		currentZoneType = AdsZoneType.None;
		currentDifficult = difficult;
		currnetPieceIndex = pieceDIndex;

        string zoneID = GetAdColonyZoneKey(type);
        
        // Unity Ads is tried first; AdColony is asked only when Unity Ads is not initialized or
        // has nothing ready.
        if (Advertisement.isInitialized && Advertisement.IsReady())
        {        
            currentZoneType = type;								 			
            Advertisement.Show(null, options);	
        }

        else
        {
            if (AdColony.IsVideoAvailable(zoneID))
            {
                currentZoneType = type;
                AdColony.ShowVideoAd(zoneID);
            }            
        }
    }

    /// <summary>
    /// Maps a zone to its AdColony key; None has no case and yields string.Empty.
    /// </summary>
    private string GetAdColonyZoneKey(AdsZoneType type)
    {
        string zoneID = string.Empty;
        switch (type)
        {
            case AdsZoneType.NormalDungeon:
                zoneID = normal_zone_key;
                break;
            case AdsZoneType.PieceDungeon:
                zoneID = piece_zone_key;
                break;
            case AdsZoneType.DailyDungeon:
                zoneID = daily_zone_key;
                break;
        }
		return zoneID;
    }

    void HandleShowResult(ShowResult result)
    {
		Debug.Log("=== HandleShowResult ==="); 
        switch (result)
        {
            // Skipped earns the same reward as Finished; only Failed gives nothing.
            case ShowResult.Finished:
            case ShowResult.Skipped:
                {
					Managers.I.Web.SendShowVideoReward (currentZoneType, currnetPieceIndex, currentDifficult);
                }
                break;

            case ShowResult.Failed:
                break;
        }
    }

    void OnVideoFinished(bool adWasShown)
    {
        // AdColony passes false when no ad was shown, and then no reward is sent.
        if (adWasShown)
        {
            Managers.I.Web.SendShowVideoReward(currentZoneType, currnetPieceIndex, currentDifficult);
        }
    }
}
