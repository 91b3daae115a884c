using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace SolriTra.Mobile.Droid
{
    /// <summary>
    /// Downloads pictures, into the app's files folder or as base64 text.
    /// </summary>
    public class Picture : IPicture
    {
        static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// Returns the path of the saved file, named imageName.
        /// </summary>
        public async Task<string> SavePictureToDiskAsync(string url, string imageName)
        {
            var path = DatabaseAccessHelper.GetLocalFilePath(imageName);
            File.WriteAllBytes(path, await Http.GetByteArrayAsync(url).ConfigureAwait(false));
            return path;
        }

        public async Task<string> GetImageAsBase64String(string url)
        {
            return Convert.ToBase64String(await Http.GetByteArrayAsync(url).ConfigureAwait(false));
        }
    }
}
