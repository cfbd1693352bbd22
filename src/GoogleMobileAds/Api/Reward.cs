using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines an event that is triggered when an ad is rewarded.
    /// </summary>
    public class Reward : EventArgs
    {
        /// <summary>
        /// The type of the reward.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The amount of the reward.
        /// </summary>
        public double Amount { get; set; }
    }
}
