/*
 * Client for the collectables REST endpoints that returns each call's outcome as a promise. Every
 * operation method first rejects a null apiToken with an already failed promise. It then builds
 * its URL from Host, the base path chosen by GetPathFor and an operation path, and hands the
 * request to the injected IHttpRequestFactory with its HTTP method and query parameters. Host and
 * OverrideBasePath are read on every call, so changing them affects only later requests. On the
 * normal path the caller gets the promise produced by the factory's Execute, not the local one
 * created at the top of the method.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Rest;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Collectables.Model.Impl;





namespace SelneTia.CyleBex.Collectables.Api {

    public class CollectablesApi : ICollectablesApi {
        /// <summary>
        /// Injected at construction and used by every operation to build and run its request.
        /// </summary>
        private readonly IHttpRequestFactory _requestFactory;
        
        public CollectablesApi(IHttpRequestFactory requestFactory) {
            _requestFactory = requestFactory;
        }
        
        
        /// <summary>
        /// Host is prepended to the path as-is with no separator, so a trailing slash here yields a
        /// doubled slash. When it is null, string concatenation treats it as empty and the URL is
        /// just the path.
        /// </summary>
        public string Host { get; set; }
        
        /// <summary>
        /// Override default base path, placed after host
        /// </summary>
        public string OverrideBasePath { get; set; }
        
        public IPromise<IBoxesResponse> GetBoxes(string apiToken, int albumId) {
            // This promise is returned only on the null-token path and is otherwise discarded.
            // Only null is rejected, so an empty token still goes to the server.
            var resp = new Promise<IBoxesResponse>();
                // verify the required parameter 'apiToken' is set
                if (apiToken == null) {
                    resp.ReportFail(new ApiException(400, "Missing required parameter 'apiToken' when calling GetBoxes"));
                    return resp;
                }
            
            var path = GetPathFor("/boxes");
            // GetPathFor returns a prefix plus the operation path, so this replacement changes the
            // path only when OverrideBasePath contains {format}.
            path = path.Replace("{format}", "json");
            
            // Example: with no override and Host set to H, the request goes to
            // H/api/collectables/boxes, with api_token and album_id in the query string.
            return _requestFactory.Create<BoxesResponse, IBoxesResponse, ErrorModel>(Host + path)
               .WithHttpMethod("GET")
                
               .WithQueryParam("api_token", apiToken)
                
               .WithQueryParam("album_id", albumId)
                                                          
               .Execute();
        }
        
        public IPromise<ICollectablesResponse> GetCollectables(string apiToken) {
            var resp = new Promise<ICollectablesResponse>();
                // verify the required parameter 'apiToken' is set
                if (apiToken == null) {
                    resp.ReportFail(new ApiException(400, "Missing required parameter 'apiToken' when calling GetCollectables"));
                    return resp;
                }
            
            var path = GetPathFor("/get_collectables");
            path = path.Replace("{format}", "json");
            
            return _requestFactory.Create<CollectablesResponse, ICollectablesResponse, ErrorModel>(Host + path)
               .WithHttpMethod("GET")
                
               .WithQueryParam("api_token", apiToken)
                                                          
               .Execute();
        }
        
        public IPromise<IUserAlbumStatusesResponse> GetUserAlbumStatus(string apiToken, IEnumerable<int> albumIds) {
            var resp = new Promise<IUserAlbumStatusesResponse>();
                // verify the required parameter 'apiToken' is set
                if (apiToken == null) {
                    resp.ReportFail(new ApiException(400, "Missing required parameter 'apiToken' when calling GetUserAlbumStatus"));
                    return resp;
                }
            
            var path = GetPathFor("/user_album_status");
            path = path.Replace("{format}", "json");
            
            // album_ids is passed to WithQueryParam as a whole collection; how it is encoded is
            // left to the request builder.
            return _requestFactory.Create<UserAlbumStatusesResponse, IUserAlbumStatusesResponse, ErrorModel>(Host + path)
               .WithHttpMethod("GET")
                
               .WithQueryParam("api_token", apiToken)
                
               .WithQueryParam("album_ids", albumIds)
                                                          
               .Execute();
        }
        
        public IPromise<IOpenedBoxResponse> OpenBox(string apiToken, int albumId, int tierId) {
            var resp = new Promise<IOpenedBoxResponse>();
                // verify the required parameter 'apiToken' is set
                if (apiToken == null) {
                    resp.ReportFail(new ApiException(400, "Missing required parameter 'apiToken' when calling OpenBox"));
                    return resp;
                }
            
            var path = GetPathFor("/open_box");
            path = path.Replace("{format}", "json");
            
            return _requestFactory.Create<OpenedBoxResponse, IOpenedBoxResponse, ErrorModel>(Host + path)
               .WithHttpMethod("GET")
                
               .WithQueryParam("api_token", apiToken)
                
               .WithQueryParam("album_id", albumId)
                
               .WithQueryParam("tier_id", tierId)
                                                          
               .Execute();
        }
        
        public IPromise<ITradeResultResponse> Trade(string apiToken, int albumId) {
            var resp = new Promise<ITradeResultResponse>();
                // verify the required parameter 'apiToken' is set
                if (apiToken == null) {
                    resp.ReportFail(new ApiException(400, "Missing required parameter 'apiToken' when calling Trade"));
                    return resp;
                }
            
            var path = GetPathFor("/trade");
            path = path.Replace("{format}", "json");
            
            // Trade and UpdateItems use POST but still put all their arguments in the query
            // string; no request body is set here.
            return _requestFactory.Create<TradeResultResponse, ITradeResultResponse, ErrorModel>(Host + path)
               .WithHttpMethod("POST")
                
               .WithQueryParam("api_token", apiToken)
                
               .WithQueryParam("album_id", albumId)
                                                          
               .Execute();
        }
        
        public IPromise<IItemsStatusResponse> UpdateItems(string apiToken, int albumId, IEnumerable<int> itemIds) {
            var resp = new Promise<IItemsStatusResponse>();
                // verify the required parameter 'apiToken' is set
                if (apiToken == null) {
                    resp.ReportFail(new ApiException(400, "Missing required parameter 'apiToken' when calling UpdateItems"));
                    return resp;
                }
            
            var path = GetPathFor("/update_items");
            path = path.Replace("{format}", "json");
            
            return _requestFactory.Create<ItemsStatusResponse, IItemsStatusResponse, ErrorModel>(Host + path)
               .WithHttpMethod("POST")
                
               .WithQueryParam("api_token", apiToken)
                
               .WithQueryParam("album_id", albumId)
                
               .WithQueryParam("item_ids", itemIds)
                                                          
               .Execute();
        }
        
        
        
        /// <summary>
        /// Joins the base path and the operation path directly: an OverrideBasePath of /v2 with
        /// /trade gives /v2/trade. An empty override is not null, so it replaces the default and
        /// yields just /trade.
        /// </summary>
        private string GetPathFor(string operationPath) {
            var basePath = OverrideBasePath ?? "/api/collectables";
            return basePath + operationPath;
        }
    }
}
