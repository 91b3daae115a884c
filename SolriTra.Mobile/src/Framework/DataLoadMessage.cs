/*
 * Wraps loaded data, either a single item or a list, together with the time that data was last
 * updated, taken from a DataStatistics record. DataStatistics records are keyed by a type's short
 * name, so Id and DataType hold the same string. The For overloads without a time stamp use the
 * current local time.
 */
using Albevo.Mobile.Domain;
using System;
using System.Collections.Generic;

namespace SolriTra.Mobile.Framework
{
    public static class DataLoadMessage
    {
        public static DataLoadMessage<TData> Create<TData>(TData data, DataStatistics stats)
        {
            return new DataLoadMessage<TData> { Data = data, DataDate = stats.LastUpdated };
        }

        /// <summary>
        /// When the argument is a List&lt;T&gt;, C# picks this overload over the single-item one
        /// because it is more specific. As a result only DataList is set and Data keeps its
        /// default.
        /// </summary>
        public static DataLoadMessage<TData> Create<TData>(List<TData> data, DataStatistics stats)
        {
            return new DataLoadMessage<TData> { DataList = data, DataDate = stats.LastUpdated };
        }
    }

    public class DataLoadMessage<TData>
    {

        public DataLoadMessage()
        { 
        }

        public DateTime DataDate { get; set; }

        public TData DataType { get; set; }

        public List<TData> DataList { get; set; }

        public TData Data { get; set; }
    }

    public class DataStatistics : BaseEntity<string>
    {
        public DataStatistics()
        { 
        }

        public string DataType { get; set; }

        public DateTime LastUpdated { get; set; }


        public static DataStatistics For<TData>()
        {
            return For<TData>(DateTime.Now);
        }
        public static DataStatistics For<TData>(DateTime updatedDateTime)
        {
            return For(typeof(TData), updatedDateTime);
        }
        public static DataStatistics For(Type type)
        {
            return For(type, DateTime.Now);
        }
        public static DataStatistics For(Type type, DateTime updatedDateTime)
        {   
            // Type.Name leaves out the namespace and generic arguments, so List<int> and
            // List<string> are both named "List`1" and would share one Id.
            return new DataStatistics { Id = type.Name, DataType = type.Name, LastUpdated = updatedDateTime };
        }
    }
}
