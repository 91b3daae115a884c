namespace SolriTra.Mobile
{
    public static class RestApiManager
    {
        /// <summary>
        /// Requests go through Flurl with no request cache of their own, so there is nothing to flush.
        /// </summary>
        public static void FlushCache()
        {
        }
    }
}
