/*
 * Hides this remove-ads button once ads are removed, checking the JCBridge flag on enable and in
 * Start and listening for OnRemoveAds.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsRemover : MonoBehaviour
{
	private void OnEnable(){

		if (JCBridge.isAdsRemovedVal !=0) {
			
			OnAdsRemoved ();
		}
	}

	void Start ()
	{			
		JCBridge.OnRemoveAds+=OnAdsRemoved;

		if (JCBridge.isAdsRemovedVal !=0) {
			
			OnAdsRemoved ();
		}
	}


	/// <summary>
	/// attach this function in UIButton onClick method on unity.
	/// </summary>
	public void RemoveAdReq(){
		
		PurchaseManager.instance.BuyInAppNum (1);
	}

	void OnAdsRemoved ()
	{
		Debug.Log ("Removed ADS  buttons deactived");
		this.transform.gameObject.SetActive (false);
	}

	void OnDestroy(){

		// Unsubscribing stops the static event from calling into a destroyed object.
		JCBridge.OnRemoveAds-=OnAdsRemoved;
	}
}
