// Stand-in for the Tenjin SDK (no attribution service here): prints each call with its values.
using System;

public class Tenjin
{
    public static Tenjin getInstance(string apiKey)
    {
        Console.Out.WriteLine($"Tenjin.getInstance {apiKey}");
        return new Tenjin();
    }

    public void Connect() => Console.Out.WriteLine("Tenjin.Connect");
}
