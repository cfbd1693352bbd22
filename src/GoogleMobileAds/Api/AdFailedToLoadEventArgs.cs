using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines an event that is triggered when an ad fails to be loaded.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
    }
}
