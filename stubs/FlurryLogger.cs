// Stand-in for the analytics service (not rebuilt): prints each event with its values.
using System;

public class FlurryLogger
{
	public static FlurryLogger Instance = new FlurryLogger();
	public void Coins_Open(string from) { Console.WriteLine("flurry: Coins_Open " + from); }
	public void Coins_Consume(int days, int levels, string what, int coins) { Console.WriteLine("flurry: Coins_Consume " + days + " " + levels + " " + what + " " + coins); }
	public void Booster_Use(int days, int level, int times) { Console.WriteLine("flurry: Booster_Use " + days + " " + level + " " + times); }
}
