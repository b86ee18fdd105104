// Stand-in for AdsController, the game's wrapper over an ad network (an ad service, not rebuilt):
// each call writes one line to the log for what the player would see, and does nothing else.
using System;

public class AdsController
{
    public static AdsController Instance { get; } = new AdsController();

    public void ShowFull() => Console.Error.WriteLine("ad: full-screen ad");
    public void ShowBanner() => Console.Error.WriteLine("ad: banner shown");
    public void HideBanner() => Console.Error.WriteLine("ad: banner hidden");
    public void Rate() => Console.Error.WriteLine("ad: store page to rate the game");
    public void ShareLink() => Console.Error.WriteLine("ad: share link");
}
