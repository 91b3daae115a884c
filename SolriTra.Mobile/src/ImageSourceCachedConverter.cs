using SolriTra.Mobile.Framework;
using Xamarin.Forms;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Maps a file path to an ImageSource kept in CachedDictionary.FormsImages, so repeated
    /// bindings of one path reuse the cached entry.
    /// </summary>
    public class ImageSourceCachedConverter : IValueConverter
    {
		readonly CachedDictionary CachedDictionary;

        public ImageSourceCachedConverter()
        {
			CachedDictionary = SimpleIoc.Default.GetInstance<CachedDictionary>();
        }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var filePath = value as string;
            // Null, empty or non-string values convert to null.
            if (!string.IsNullOrEmpty(filePath))
            {
                // TryGetValue is thread safe.
                object image;
                if (!CachedDictionary.FormsImages.TryGetValue(filePath, out image))
                {
                    // Even though AddOrUpdate is thread safe, it's possible that the value was put
                    // in the cache between the TryGetValue and here, so just return it.
                    return CachedDictionary.FormsImages.AddOrUpdate(filePath, ImageSource.FromFile(filePath), (key, current) => 
                    {
                        // If another thread stored the path first, the update delegate replaces
                        // that entry with a new ImageSource. A miss always builds one for the add
                        // argument as well.
                        return ImageSource.FromFile(filePath);
                    });
                }
                return image;
            }

            return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This converter is one-way. Binding back throws.
            throw new System.NotImplementedException();
        }
    }
}
