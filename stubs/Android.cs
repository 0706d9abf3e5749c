// Stand-in for the Android store, ads, rating and feature view (not rebuilt). The store answers
// unpaid; only a test's own call may set paid, and then the product goes to the cash purchase.
using System;
using Saber.Constant;

public static class testAndroid
{
	public static bool paid, ads, featureview;
	public static void purchase(int id)
	{
		if(!paid) {
			Console.WriteLine("store: product " + id + " not paid");
			return;
		}
		MyEnvironment.GetInstance().buyCash(id);
	}
	public static void showFeatureview() { featureview = true; }
	public static void hideFeatureview() { featureview = false; }
	public static bool isAdsShowing() { return ads; }
	public static void hideAds() { ads = false; }
	public static void Rate() { Console.WriteLine("store: the rating page would open"); }
}
