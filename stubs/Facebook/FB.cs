// Stands in for Facebook.Unity (the Facebook SDK for Unity): FB.Canvas.Pay, the Canvas payments
// dialog, as src/Facebook/Unity/Example/Pay.cs calls it. It answers unpaid: the callback gets, at
// once, a result that carries an error, and nothing is paid. The request is logged and recorded.
using System;

namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>Null when the call succeeded.</summary>
        string Error { get; }
        string RawResult { get; }
    }

    public interface IPayResult : IResult { }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        public static class Canvas
        {
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
                string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                UnityEngine.EngineHost.Record("facebook", "pay " + quantity + " x '" + product + "' (" + action + "): declined");
                string error = "Canvas payments are not available: nothing was paid";
                callback?.Invoke(new PayResult(error, "{\"error\":\"" + error + "\"}"));
            }
        }

        class PayResult : IPayResult
        {
            public PayResult(string error, string rawResult) { Error = error; RawResult = rawResult; }
            public string Error { get; }
            public string RawResult { get; }
        }
    }
}
