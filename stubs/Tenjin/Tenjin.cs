// Stands in for the Tenjin attribution SDK (global Tenjin, BaseTenjin). A plain stand-in: calls
// are recorded in BaseTenjin.calls, nothing is sent.
using System.Collections.Generic;

public static class Tenjin
{
    private static readonly Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

    /// <summary>
    /// One instance per api key.
    /// </summary>
    public static BaseTenjin getInstance(string apiKey)
    {
        BaseTenjin instance;
        if (!instances.TryGetValue(apiKey ?? string.Empty, out instance))
        {
            instance = new BaseTenjin(apiKey);
            instances[apiKey ?? string.Empty] = instance;
        }
        return instance;
    }
}

public class BaseTenjin
{
    public static readonly List<string> calls = new List<string>();

    public readonly string apiKey;

    internal BaseTenjin(string apiKey)
    {
        this.apiKey = apiKey;
    }

    public void Connect()
    {
        calls.Add("Connect " + this.apiKey);
    }

    public void OptIn()
    {
        calls.Add("OptIn " + this.apiKey);
    }

    public void OptOut()
    {
        calls.Add("OptOut " + this.apiKey);
    }
}
