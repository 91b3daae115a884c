using System.Threading.Tasks;

namespace SolriTra.Mobile
{
	/// <summary>
	/// I picture.
	/// </summary>
	public interface IPicture
	{
		/// <summary>
		/// Saves the picture to disk.
		/// </summary>
		/// <returns>The picture to disk.</returns>
		/// <param name="url">URL.</param>
		/// <param name="imageName">Image name.</param>
		Task<string> SavePictureToDiskAsync(string url, string imageName);
		/// <summary>
		/// Downloads the image at url and returns its bytes as a base64 string.
		/// </summary>
		Task<string> GetImageAsBase64String(string url);
	}
}
