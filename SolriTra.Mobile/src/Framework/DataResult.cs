/*
 * Pairs a data value with an integer hash of the JSON text it came from; the static factory fills
 * both properties.
 */
namespace SolriTra.Mobile.Framework
{
    public static class DataResult
    {
        public static DataResult<T> For<T>(T data, string json)
        {
            // Null or empty JSON gets hash 0, so all such results share one hash.
            var hash = string.IsNullOrEmpty(json) ? 0: json.GetHashCode();
            return new DataResult<T>
            {
                Result = data,
                DataHash = hash
            };
        }
    }

    public class DataResult<T>
    {
        public DataResult()
        {
        }

        public T Result { get; set; }
        public int DataHash { get; set; }
    }
}
