/*
 * Keeps a configuration state, turns its current values into request headers, and hands
 * asynchronous loads to BackgroundDataLoader with a priority. The two-type LoadData overload
 * forwards to the single-type one using the list type. Statistics are read from the same loader
 * for a given data type.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json;
using AutoMapper;
using SQLite.Net.Async;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using Punchclock;
using Flurl.Http;
using Connectivity.Plugin;
using Albevo.Mobile.Domain.State;
using Albevo.Mobile.Threading;
using Albevo.Mobile.Collections;
using SolriTra.Mobile.Framework;

namespace SolriTra.Mobile
{
    public class SolriTraBaseMediator : BaseMediator
    {
        public readonly IModelState<Configuration> Configuration;

        protected AsyncLock AsyncLocker = new AsyncLock ();

        public SolriTraBaseMediator (AggregateServices aggregateServices, IModelState<Configuration> configuration) 
            : base (aggregateServices)
        {
            Configuration = configuration;
        }

        public Dictionary<string, string> BaseHeaders 
        {
            // A new dictionary is built on every read, so any change to Configuration.Current
            // shows up in the next call. With a null Configuration, both header values are empty
            // strings.
            get { return new Dictionary<string, string> { { "code", Configuration != null ? Configuration.Current.Code : String.Empty }, { "apikey", Configuration != null ? Configuration.Current.ApiKey : String.Empty } }; }
        }

        /// <summary>
        /// Loads the given data asynchronously using the <paramref name="loadTask"/>.
        /// </summary>
        /// <returns>The data.</returns>
        /// <param name="loadTask">Load task.</param>
        /// <param name="priority">Priority.</param>
        /// <typeparam name="TData">The 1st type parameter.</typeparam>
        // ReSharper disable once MemberCanBePrivate.Global
        public async Task LoadData<TData> (Func<Task<TData>> loadTask, AsyncPriority priority = AsyncPriority.Medium) 
        {
            // By default, we enqueue the data load onto the background thread.
            await BackgroundDataLoader.EnqueueDataLoad (loadTask, priority);
        }

        public Task LoadData<TData, TList> (Func<Task<TList>> loadTask, AsyncPriority priority = AsyncPriority.Medium) 
            where TList : List<TData>
        {
            // Calls the single-type overload with TList as its type argument. TData only serves to
            // constrain TList to a List<TData>.
            return LoadData<TList>(loadTask, priority);
        }

        public Task<DataStatistics> GetStatistics<TData>()
        {
            return BackgroundDataLoader.GetStatistics<TData>();
        }
    }

}
