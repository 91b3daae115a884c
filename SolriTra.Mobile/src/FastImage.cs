/*
 * Describes an Image whose picture is chosen from three bindable properties. A change to any one
 * of them runs OnImageChanged, which rebuilds Source from all three together. As a result, the
 * order in which the properties are set only matters for the moment between assignments.
 */
using System;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// Image whose picture is named by a string: a bundled file, or a URL when RemoteImage is set;
    /// DefaultResource is shown while that name is empty. Platform renderers may load it themselves.
    /// </summary>
    public class FastImage : Image
    {
        /// <summary>
        /// The property shares its name with the Xamarin.Forms ImageSource type, which is why the
        /// handler names that type in full.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(string), typeof(FastImage), null, propertyChanged: OnImageChanged);
        public static readonly BindableProperty RemoteImageProperty = BindableProperty.Create(nameof(RemoteImage), typeof(bool), typeof(FastImage), false, propertyChanged: OnImageChanged);
        public static readonly BindableProperty DefaultResourceProperty = BindableProperty.Create(nameof(DefaultResource), typeof(string), typeof(FastImage), null, propertyChanged: OnImageChanged);

        public FastImage()
        {
        }

        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public bool RemoteImage
        {
            get { return (bool)GetValue(RemoteImageProperty); }
            set { SetValue(RemoteImageProperty, value); }
        }

        public string DefaultResource
        {
            get { return (string)GetValue(DefaultResourceProperty); }
            set { SetValue(DefaultResourceProperty, value); }
        }

        /// <summary>
        /// Source is chosen in this order. An empty or whitespace ImageSource shows
        /// DefaultResource, or nothing when that is empty too. When RemoteImage is set and the
        /// string parses as an absolute URI, the image is loaded from that URI. In every other case
        /// the string is used as a file name, including a relative string such as "photos/a.png"
        /// with RemoteImage true. Setting ImageSource before RemoteImage loads a file first, and
        /// the image switches to the URI once RemoteImage becomes true.
        /// </summary>
        static void OnImageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var image = (FastImage)bindable;
            Uri uri;
            if (string.IsNullOrWhiteSpace(image.ImageSource))
                image.Source = string.IsNullOrWhiteSpace(image.DefaultResource) ? null : Xamarin.Forms.ImageSource.FromFile(image.DefaultResource);
            else if (image.RemoteImage && Uri.TryCreate(image.ImageSource, UriKind.Absolute, out uri))
                image.Source = Xamarin.Forms.ImageSource.FromUri(uri);
            else
                image.Source = Xamarin.Forms.ImageSource.FromFile(image.ImageSource);
        }
    }
}
