// Stand-in for the Appodeal ads SDK: no ad is shown; the request is printed on the console.
namespace AppodealAds.Unity.Api;

public class Appodeal
{
    public static void show(int adTypes) => System.Console.WriteLine("ads: an ad of type " + adTypes + " was asked for");
}
