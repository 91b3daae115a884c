namespace Albevo.Mobile.Domain.State
{
    ///<summary>
    /// Manages the current instance of a <see cref="Albevo.Mobile.Domain.IEntity"/>  accessible from .GetCurrent<T>()
    /// </summary>
    /// <typeparam name="T">Entity Type</typeparam>
    public interface IModelState<T>
    {
        T Current { get; set; }

        /// <summary>
        /// True when Current is set; for ModelState this means non-null.
        /// </summary>
        bool Exists { get; }
    }

    /// <summary>
    /// Manages an <see cref="Albevo.Mobile.Domain.IEntity"/> instance accessible from .GetCurrent<T>()
    /// </summary>
    /// <typeparam name="T"><see cref="Albevo.Mobile.Domain.IEntity"/> State Type</typeparam>
    public class ModelState<T> : IModelState<T> where T : class
    {

        /// <summary>
        /// Leaves Current null until it is assigned.
        /// </summary>
        public ModelState()
        {
            
        }

        public ModelState(T current)
        {
            Current = current;
        }

        /// <summary>
        /// Returns current instance of <see cref="Albevo.Mobile.Domain.IEntity"/> type
        /// </summary>
        public T Current { get; set; }

        /// <summary>
        /// Returns true if there is a current instance of <see cref="Albevo.Mobile.Domain.IEntity"/> type
        /// </summary>
        public bool Exists
        {
            get
            {
                return Current != null;
            }
        }
    }
}
