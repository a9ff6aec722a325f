// Stand-in for the native share plugin: a component that records each share request (native sheet or Facebook) instead of opening it.
using System.Collections.Generic;

public class NativeShare : UnityEngine.MonoBehaviour
{
    internal sealed class Request
    {
        internal readonly string kind;
        internal readonly float time;

        internal Request(string kind, float time)
        {
            this.kind = kind;
            this.time = time;
        }
    }

    internal const string Native = "native";
    internal const string Facebook = "facebook";

    // Every request, in order.
    internal readonly List<Request> requests = new List<Request>();

    public void Share()
    {
        requests.Add(new Request(Native, UnityEngine.Time.time));
    }

    public void FacebookShare()
    {
        requests.Add(new Request(Facebook, UnityEngine.Time.time));
    }
}
