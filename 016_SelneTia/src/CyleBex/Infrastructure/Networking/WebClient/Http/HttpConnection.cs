using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
    /// <summary>
    /// Sends one request as a coroutine and reports every answer, good or bad, through the static
    /// NetworkSuccess and NetworkFailure events, so one listener can follow all traffic.
    /// </summary>
    public abstract class HttpConnection
    {
        public delegate void NetworkEvent(object trackingObject, HttpRequest request, HttpResponse response);

        public static event NetworkEvent NetworkFailure;
        public static event NetworkEvent NetworkSuccess;

        /// <summary>
        /// A connection that waits holds its request back while the network is known to be down.
        /// </summary>
        protected virtual bool ShouldWaitForNetwork()
        {
            return true;
        }

        protected IEnumerator MakeRequest(bool isPost, string url, bool noCache, HttpRequest request, HttpResponse response, IPromise<string> outcome)
        {
            return MakeRequest(isPost ? HttpVerbs.Post : HttpVerbs.Get, url, noCache, request, response, outcome);
        }

        /// <summary>
        /// Fills in the response from the answer and checks it with Validate. The outcome gets the
        /// body text, or fails with an HttpException when there is no answer, the status is 400 or
        /// above, or Validate throws.
        /// </summary>
        protected IEnumerator MakeRequest(string method, string url, bool noCache, HttpRequest request, HttpResponse response, IPromise<string> outcome)
        {
            if (ShouldWaitForNetwork())
            {
                while (!PingConnectivity.Instance.IsNetworkReachable)
                {
                    yield return null;
                }
            }

            var trackingObject = HttpRequest.CreateTrackingObject == null ? null : HttpRequest.CreateTrackingObject();
            response.CustomTrackingObject = trackingObject;

            // GET and POST go through the overload that form requests extend with their last fields.
            using (var webRequest = method == HttpVerbs.Get || method == HttpVerbs.Post
                ? request.Execute(url, method == HttpVerbs.Post, noCache)
                : request.Execute(url, method, noCache))
            {
                yield return webRequest.Send();

                response.Url = webRequest.url;
                response.HttpMethod = webRequest.method;
                response.HttpStatus = webRequest.responseCode;
                var headers = webRequest.GetResponseHeaders();
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        response.Headers[header.Key] = header.Value;
                    }
                }
                response.RawData = webRequest.downloadHandler == null ? null : webRequest.downloadHandler.text;

                Exception failure = null;
                if (webRequest.isNetworkError)
                {
                    failure = new HttpException(response, webRequest.error);
                }
                else if (response.HttpStatus >= 400)
                {
                    failure = new HttpException(response, webRequest.error ?? "HTTP status " + response.HttpStatus);
                }
                else
                {
                    try
                    {
                        response.Validate();
                    }
                    catch (Exception e)
                    {
                        failure = e as HttpException ?? new HttpException(response, e);
                    }
                }

                if (failure != null)
                {
                    if (NetworkFailure != null)
                    {
                        NetworkFailure(trackingObject, request, response);
                    }
                    outcome.ReportFail(failure);
                }
                else
                {
                    if (NetworkSuccess != null)
                    {
                        NetworkSuccess(trackingObject, request, response);
                    }
                    outcome.Dispatch(response.RawData);
                }
            }
        }
    }
}
