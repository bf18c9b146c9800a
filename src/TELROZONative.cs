using UnityEngine;

public static class TELROZONative
{
    public static bool WasLoadedFromNotification;

    public static void OnAndroidAppLoaded( int notificationid )
    {
        WasLoadedFromNotification = notificationid >= 0;

        if( WasLoadedFromNotification )
        {
            TELROZOEvents.OnSelectScene(eTELROZOLevelNames._1_WorldMap);
        }

        LogCatWarning("Was launched from notification: " + WasLoadedFromNotification);
    }

    public static void BuyItem( int index )
    {
    #if UNITY_ANDROID
        GKSIAPAndroid.buyItem(index);
    #endif
    }
	

	public static void ShowMessage( string header, string message, string okay="" )
	{
        if (okay == string.Empty)
        {
            AndroidMessage.Create(header, message);
        }
        else
        {
            AndroidMessage.Create(header, message, okay);
        }
	}
    public static bool IsStoreLoaded {
        get {
            return AndroidInAppPurchaseManager.Instance.IsInventoryLoaded;
        }
    }

	public static void InitStore()
	{
		AndroidInAppPurchaseManager.Instance.LoadStore("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
	}



	#region LogCat Bridge
    public static void LogCatWarning( string message )
    {
        if( message.Trim() == string.Empty )
            return;

        Debug.Log("ANDROID --------> " + message);
    }

    public static void LogCatError( string message )
    {
        if( message.Trim() == string.Empty )
            return;

        Debug.Log("ANDROID --------> " + message);
    }

    #endregion
	
}
