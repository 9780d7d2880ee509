/*
 * Wraps one image path and exposes it as an ImageSource, either from an embedded resource or from
 * a URI. Both properties build a new source on every read.
 */
using System;
using Xamarin.Forms;

namespace App2_2019.ViewModels.Components
{
    public class TelbelorImageSource
    {
        public TelbelorImageSource(string source)
        {
            SourceUrl = source;
        }
        public TelbelorImageSource(){ }
        public string SourceUrl { get; set; }
        public ImageSource ImageFromResource => ImageSource.FromResource(SourceUrl);
        /// <summary>
        /// new Uri throws when SourceUrl is null or is not an absolute URI.
        /// </summary>
        public ImageSource ImageFromUri => ImageSource.FromUri(new Uri(SourceUrl));
    }
}
