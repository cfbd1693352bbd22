using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines an event that is triggered when a native custom template ad
    /// is loaded.
    /// </summary>
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the custom native template ad object.
        /// </summary>
        /// <value>The custom native template ad object.</value>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
