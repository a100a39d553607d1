/*
 * Sets up a top-centered banner ad when the component starts, and shows it once the ad reports it
 * has loaded.
 */
using UnityEngine;
using com.microeyes.admob;

//url
//https://github.com/Microeyes/admob-unity-plugin

[ ExecuteInEditMode ]	
public class Admob : MonoBehaviour {


	void Start()
	{
		BannerAd banner = AdmobManager.Prepare <BannerAd>("banner_1");
		banner.AdUnitId = "YOUR_AD_UNIT_ID";
		
		banner.SetPosition(EPosition.HORIZONTAL_CENTER_TOP, EPosition.TITLE_BAR);
		
		banner.Create();
		
		banner.Load();

		banner.OnAdLoaded += OnBannerAdLoadedEvent;
	}

	void OnBannerAdLoadedEvent(string a_id)
	{
		Debug.LogError ("OnBannerAdLoadedEvent");
		// Asks for the banner by the same "banner_1" key that Start used, since no field holds it.
		BannerAd banner = AdmobManager.Prepare <BannerAd>("banner_1");
		
		banner.Show();		
	}


}
