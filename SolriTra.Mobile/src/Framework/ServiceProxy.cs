/*
 * Wraps calls to a versioned REST API and one separate configuration endpoint, using Flurl with a
 * fixed 60-second timeout and deserializing JSON replies with Newtonsoft. The lower methods send a
 * single GET or POST, log the timing or body, and rethrow any failure after logging it. The
 * generic methods above them call the typed GetJsonAsync and map the service model to local entity
 * types with AutoMapper's static Mapper. The Get* variants then replace the stored rows of that
 * entity type through the DatabaseMediator, while the Return* variants only map and return.
 */
using Albevo.Mobile.Utility;
using Flurl.Http;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Flurl;
using Albevo.Mobile.Core;
using System.Linq;
using System.Reflection;
using Albevo.Mobile.Domain;
using AutoMapper;

#pragma warning disable 4014

namespace SolriTra.Mobile.Framework
{
    public class ServiceProxy
    {
        /// <summary>
        /// Field initializers run before this body, so ApiBase and VersionNumber are already set
        /// when apiPath is built. Callers append the function name directly to apiPath with no
        /// separator, so a function starting with "/" would produce a double slash.
        /// </summary>
        public ServiceProxy(ILogUtility log, DatabaseMediator dbMediator)
        {
            apiPath = ApiBase + VersionNumber + "/";
            DbMediator = dbMediator;

            // When log is null, Log is left unset, but every request method writes to Log.
            if(log != null)
            {
                Log = log;
            }
        }

        private string apiPath;
        private readonly string ApiBase = Constants.APIBase;
        private readonly string VersionNumber = Constants.APIVersion;
        /// <summary>
        /// Flurl's WithTimeout(int) reads this as seconds, and every request here uses it,
        /// including the configuration call.
        /// </summary>
        private readonly int timeout = 60;
        private readonly DatabaseMediator DbMediator;
        private readonly ILogUtility Log;

        /// <summary>
        /// Returns both the deserialized object and the raw response text through DataResult.For.
        /// The logged load time spans the request and the deserialization.
        /// </summary>
        public async Task<DataResult<T>> GetJsonAsync<T>(string function, IDictionary<string, string> queryParams = null, IDictionary<string, string> headers = null)
        {
            try
            {
                var startTime = DateTime.Now;

				var path = apiPath + function;

                var retValString = await path.SetQueryParams(queryParams).WithHeaders(headers).WithTimeout(timeout).GetStringAsync();

                // A body of JSON "null" yields default(T), which the higher-level methods detect
                // through their Result != null checks.
                var retVal = JsonConvert.DeserializeObject<T>(retValString);

                Log.Info("COMPLETED GET REQUEST FOR ENDPOINT: {0} || LOAD TIME (API ONLY): {1}", function, DateTime.Now.Subtract(startTime).TotalSeconds);

                return DataResult.For(retVal, retValString);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception processing service request (GET) with type {0}: \n", typeof(T));
                // A bare throw keeps the original stack trace. The generic wrappers also log the
                // same exception, so a failed request is logged twice.
                throw;
            }
        }

        /// <summary>
        /// The untyped overload returns the dynamic object built by Flurl's GetJsonAsync and keeps
        /// no raw string. Its error log records the base apiPath rather than the function.
        /// </summary>
        public async Task<object> GetJsonAsync(string function, IDictionary<string, string> queryParams = null, IDictionary<string, string> headers = null)
        {
            try
            {
                var startTime = DateTime.Now;

                var path = apiPath + function;

                var retVal = (await path.SetQueryParams(queryParams)
                                           .WithHeaders(headers)
                                           .WithTimeout(timeout)
                                           .GetJsonAsync());

                Log.Info("COMPLETED GET REQUEST @ ENDPOINT: {0} || LOAD TIME (API ONLY): {1}", function, DateTime.Now.Subtract(startTime).TotalSeconds);

                return retVal;

            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception processing service request (GET) with api path {0}: \n", apiPath);
                throw;
            }
        }

        /// <summary>
        /// The token goes straight to Flurl. The default CancellationToken never cancels, so the
        /// call is then bounded only by the timeout.
        /// </summary>
        public async Task<T> PostJsonAsync<T>(string function, object jsonObject, IDictionary<string, string> queryParams = null, IDictionary<string, string> headers = null, CancellationToken token = new CancellationToken())
        {
            try
            {
				var path = apiPath + function;

                var retValString = await path.SetQueryParams(queryParams).WithHeaders(headers).WithTimeout(timeout).PostJsonAsync(jsonObject, token).ReceiveString();

                // Writes the whole response body to the info log before deserializing.
                Log.Info(retValString);

                return JsonConvert.DeserializeObject<T>(retValString);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception processing service request (POST) with type {0}: \n", typeof(T));
                // When the Flurl failure wraps a cancellation, the inner
                // OperationCanceledException is thrown on its own so callers can catch
                // cancellation directly. Rethrowing it this way restarts its stack trace at this
                // line.
                if (ex.InnerException is OperationCanceledException)
                    throw ex.InnerException;
                throw;

            }
        }

        /// <summary>
        /// Uses the absolute Constants.ConfigurationEndpoint instead of apiPath, and authenticates
        /// with an OAuth bearer header built from authToken.
        /// </summary>
        public async Task<T> GetConfiguration<T>(string authToken)
        {
            try
            {
                var retValString = await Constants.ConfigurationEndpoint.WithOAuthBearerToken(authToken).WithTimeout(timeout).GetStringAsync();

                Log.Info(retValString);

                return JsonConvert.DeserializeObject<T>(retValString);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception processing service request (POST) with type {0}: \n", typeof(T));

                var fex = ex as FlurlHttpException;

                // Only a Flurl failure that carries an HTTP 401 status becomes
                // SolriTraUnauthorizeException; timeouts, other statuses and parse errors are
                // rethrown unchanged.
                if (fex != null)
                {
                    if (fex.Call.HttpStatus.HasValue)
                    {
                        if (fex.Call.HttpStatus == HttpStatusCode.Unauthorized)
                        {
                            // The original exception is kept as the inner exception, so status and
                            // response details stay reachable.
                            throw new SolriTraUnauthorizeException(ExceptionMessages.UnauthorizedMessage, ex);
                        }
                    }
                }

                throw;
            }
        }

        //--------------------------------------------------------------------------------------------------------------------------------------------
        // Service provide functionality below that gets responses from service (which is turn goes and gets data from API) and syncs to local mobile
        // database
        //--------------------------------------------------------------------------------------------------------------------------------------------

        public async Task<T> Get<TServiceModel, T>(string endpoint, IDictionary<string, string> queryParams = null, IDictionary<string, string> headers = null) where T : BaseEntity, new()
        {
            try
            {
                var startTime = DateTime.Now;

                // ConfigureAwait(false) lets the rest of the method resume on a pool thread.
                // Nothing after it may assume the caller's context.
                var serviceModel = await GetJsonAsync<TServiceModel>(endpoint, queryParams, headers).ConfigureAwait(false);

                // When the service returns JSON null, the method returns null and leaves the
                // database untouched.
                var retVal = (T)null;

                if (serviceModel.Result != null)
                {
                    retVal = Mapper.Map<T>(serviceModel.Result);

                    // Every stored T is deleted before the single mapped entity is saved. This
                    // order matters, because saving first would let the delete wipe the new row as
                    // well.
                    await DbMediator.DeleteAllEntitiesAsync<T>().ConfigureAwait(false);
                    await DbMediator.SaveEntityWithChildrenAsync(retVal).ConfigureAwait(false);

                    // The count is fixed at 1 because exactly one entity is mapped and saved.
                    LogOutput("Get (API LOAD + MAPPING + SAVING)", typeof(T), 1, startTime);
                }
                
                return retVal;
            }
            catch (Exception ex)
            {
                LogException<T>(ex);
                throw;
            }
        }

        /// <summary>
        /// Performs no mapping and no saving, and passes the DataResult through with its raw JSON
        /// text intact.
        /// </summary>
        public async Task<DataResult<TServiceModel>> ReturnServiceModel<TServiceModel>(string endpoint, IDictionary<string, string> queryParams = null, IDictionary<string, string> headers = null)
        {
            try
            {
                var startTime = DateTime.Now;

                var serviceModel = await GetJsonAsync<TServiceModel>(endpoint, queryParams, headers).ConfigureAwait(false);
                
                LogOutput("ReturnServiceModel", typeof(TServiceModel), 1, startTime);

                return serviceModel;
            }
            catch (Exception ex)
            {
                LogException<TServiceModel>(ex);
                throw;
            }
        }

        public async Task<List<T>> GetList<TServiceModel, T>(string endpoint, IDictionary<string, string> queryParams = null, IDictionary<string, string> headers = null, bool deleteOld = true) where T: BaseEntity, new()
        {
            try
            {
                var startTime = DateTime.Now;

                var serviceModel = await GetJsonAsync<List<TServiceModel>>(endpoint, queryParams, headers).ConfigureAwait(false);

                var retVal = new List<T>();

                // A null list returns an empty List<T> and keeps the stored rows. A non-null empty
                // list instead reaches the delete step, so with deleteOld true the table ends up
                // empty.
                if (serviceModel.Result != null)
                {
                    retVal = Mapper.Map<List<T>>(serviceModel.Result);
                    
                    // With deleteOld false, the mapped entities are saved alongside the existing
                    // rows instead of replacing them.
                    if (deleteOld)
                    {
                        await DbMediator.DeleteAllEntitiesAsync<T>().ConfigureAwait(false);
                    }
                    await DbMediator.SaveEntitiesWithChildrenAsync(retVal).ConfigureAwait(false);

                    LogOutput("GetList (API LOAD + MAPPING + SAVING)", typeof(T), retVal.Count, startTime);
                }

                return retVal;
                
            }
            catch (Exception ex)
            {
                LogException<T>(ex);
                throw;
            }
        }

        /// <summary>
        /// Performs the same fetch and mapping as GetList but never touches the database. A null
        /// response gives an empty list.
        /// </summary>
        public async Task<List<T>> ReturnList<TServiceModel, T>(string endpoint, IDictionary<string, string> queryParams = null, IDictionary<string, string> headers = null) where T: BaseEntity, new()
        {
            try
            {
                var startTime = DateTime.Now;

                var serviceModel = await GetJsonAsync<List<TServiceModel>>(endpoint, queryParams, headers).ConfigureAwait(false);

                if (serviceModel.Result != null)
                {
                    var retVal = Mapper.Map<List<T>>(serviceModel.Result);

                    LogOutput("ReturnList (API LOAD + MAPPING)", typeof(T), retVal.Count, startTime);

                    return retVal;
                }

                return new List<T>();
            }
            catch (Exception ex)
            {
                LogException<T>(ex);
                throw;
            }
            
        }

        //PropertyName is for where we model the service response into a property inside higher level structure
        public async Task<List<T>> GetInnerList<TServiceModel, T>(string endpoint, string propertyName, IDictionary<string, string> queryParams = null, IDictionary<string, string> headers = null, bool deleteOld = true) where TServiceModel : class, new() where T : BaseEntity, new()
        { 
            try
            {
                var startTime = DateTime.Now;

                var serviceModel = await GetJsonAsync<TServiceModel>(endpoint, queryParams, headers).ConfigureAwait(false);

                if (serviceModel.Result != null)
                {
                    // GetRuntimeProperty finds a public property by name on the runtime type. For
                    // example, propertyName "Items" reads Result.Items. An unmatched name returns
                    // null, and calling GetValue on it throws a NullReferenceException, which the
                    // catch block logs and rethrows.
                    var propertyValue = serviceModel.Result.GetType().GetRuntimeProperty(propertyName).GetValue(serviceModel.Result);

                    // A null inner property returns an empty list without deleting anything. An
                    // empty inner collection, by contrast, still clears the table when deleteOld
                    // is true.
                    if (propertyValue != null)
                    {
                        // Mapper.Map<List<T>>(object) maps from the property's runtime type, so
                        // that type needs a configured mapping to T.
                        var retVal = Mapper.Map<List<T>>(propertyValue);

                        if (deleteOld)
                        {
                            await DbMediator.DeleteAllEntitiesAsync<T>().ConfigureAwait(false);
                        }
                        await DbMediator.SaveEntitiesWithChildrenAsync(retVal).ConfigureAwait(false);

                        LogOutput("GetInnerList (API LOAD + MAPPING + SAVING)", typeof(T), retVal.Count, startTime);

                        return retVal;
                    }
                }

                return new List<T>();
            }
            catch (Exception ex)
            {
                LogException<T>(ex);
                throw;
            }
        }

        //PropertyName is for where we model the service response into a property inside higher level structure
        public async Task<List<T>> ReturnInnerList<TServiceModel, T>(string endpoint, string propertyName, IDictionary<string, string> queryParams = null, IDictionary<string, string> headers = null) where TServiceModel : class, new() where T : BaseEntity, new()
        {
            try
            {
                var startTime = DateTime.Now;

                var serviceModel = await GetJsonAsync<TServiceModel>(endpoint, queryParams, headers).ConfigureAwait(false);

                if (serviceModel.Result != null)
                {
                    // Reads the named property in the same way as GetInnerList, with the same null
                    // and unmatched-name outcomes, but only maps the value.
                    var propertyValue = serviceModel.Result.GetType().GetRuntimeProperty(propertyName).GetValue(serviceModel.Result);

                    if (propertyValue != null)
                    {
                        var retVal = Mapper.Map<List<T>>(propertyValue);

                        LogOutput("ReturnInnerList (API LOAD + MAPPING)", typeof(T), retVal.Count, startTime);

                        return retVal;
                    }
                }

                return new List<T>();              
            }
            catch (Exception ex)
            {
                LogException<T>(ex);
                throw;
            }
        }

        /// <summary>
        /// Elapsed seconds are measured from the caller's startTime. For the Get* methods this
        /// covers the request, the mapping and the database writes.
        /// </summary>
        private void LogOutput(string operation, Type t, int count, DateTime startTime)
        {
            Log.Info("Successful {0} operation for type: {1}: Count: {2} Load Time (seconds): {3}", operation, t, count, DateTime.Now.Subtract(startTime).TotalSeconds);
        }

        private void LogException<T>(Exception ex)
        {
            // Labels AutoMapper failures "MAPPING EXCEPTION" so they can be told apart from HTTP
            // or database errors. Only the outer message and stack trace are logged, and the
            // exception object itself is not passed to Log.Error.
            Log.Error("{0} in ServiceProxy for Type: {1} \n MESSAGE: {2} \n STACKTRACE: {3}", ex is AutoMapperMappingException ? "MAPPING EXCEPTION" : "Exception", typeof(T), ex.Message, ex.StackTrace);
        }
    }
}
