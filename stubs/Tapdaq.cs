// Stand-in for the Tapdaq ad SDK: ads are not rebuilt here; each call prints what it was asked.
using System;

namespace Tapdaq;

public enum TDMBannerSize { TDMBannerSmart }

public enum TDBannerPosition { Bottom }

public static class AdManager
{
	public static void RequestBanner(TDMBannerSize size) => Say("RequestBanner " + size);
	public static void ShowBanner(TDBannerPosition position) => Say("ShowBanner " + position);
	public static void HideBanner() => Say("HideBanner");
	public static void LoadInterstitial(string tag) => Say("LoadInterstitial " + tag);
	public static void LoadVideo(string tag) => Say("LoadVideo " + tag);
	public static void LoadRewardedVideo(string tag) => Say("LoadRewardedVideo " + tag);
	public static void ShowVideo(string tag) => Say("ShowVideo " + tag);
	static void Say(string what) => Console.WriteLine("Tapdaq " + what);
}
