using System.Collections.Generic;

using Albevo.Mobile.Domain.State;

using CommonServiceLocator;

namespace Albevo.Mobile.Proxies
{
    public class AppStateProxy
    {
        public AppStateProxy() { }

        /// <summary>Get a lazy loaded model state instance.</summary>
        /// <returns></returns>
        public T GetCurrent<T>()
        {
            // A locator that resolves nothing but returns null gives default(T) here; GetInstance
            // may also throw instead.
            var modelState = ServiceLocator.Current.GetInstance<IModelState<T>>();
            return modelState != null ? modelState.Current : default(T);
        }

        /// <summary>
        /// Sets the current lazy loaded model state instance.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="current"></param>
        public void SetCurrent<T>(T current)
        {
            var modelState = ServiceLocator.Current.GetInstance<IModelState<T>>();
            // Unlike GetCurrent there is no null check, so a null registration throws here.
            modelState.Current = current;
        }

        /// <summary>
        /// Gets the current model list state list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> GetCurrentList<T>()
        {
            var models = ServiceLocator.Current.GetInstance<IModelListState<T>>();
            if (models != null)
            {
                // The state object is returned itself; enumerating it yields snapshot copies.
                return models;
            }

            return new List<T>();
        }

        /// <summary>
        /// Initializes the list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        public IEnumerable<T> SetList<T>(IEnumerable<T> list)
        {
            var models = ServiceLocator.Current.GetInstance<IModelListState<T>>();
            models.Initialize(list);
            // Returns the argument that was passed in, not the stored copy.
            return list;
        }
    }
}
