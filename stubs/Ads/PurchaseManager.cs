// Stand-in for the in-app purchase service: the store answers unpaid, so nothing is bought or restored.
using System;

public class PurchaseManager {
	public static PurchaseManager instance = new PurchaseManager ();

	public void BuyInAppNum (int num) {
		Console.WriteLine ("Purchase: item " + num + " not bought (unpaid)");
	}

	public void RestorePurchases () {
		Console.WriteLine ("Purchase: nothing to restore");
	}

	public void ActiveAlert (bool show, string message) {
		if (show)
			Console.WriteLine ("Alert: " + message);
	}
}
