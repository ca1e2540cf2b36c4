namespace GoogleMobileAdsMediationTestSuite.Common
{
    using System;
    using GoogleMobileAds.Api;

    /// <summary>
    /// Provides access to launch the Google Mobile Ads Mediation Test Suite for Unity platforms.
    /// </summary>
    public interface IMediationTestClient
    {
        /// <summary>
        /// Occurs after mediation test suite view controller is dismissed.
        /// </summary>
        event EventHandler<EventArgs> OnMediationTestSuiteDismissed;

        /// <summary>
        /// Sets an ad request object to run MTS from given AdRequest.
        /// </summary>
        /// <remarks> If not set, MTS will run from new AdRequest.Builder().Build().</remarks>
        AdRequest AdRequest
        {
            // Write-only, so callers cannot read the request back. Keep a separate reference if
            // the same AdRequest is needed again.
            set;
        }

        /// <summary>
        /// Launches the test suite view controller with appID.
        /// </summary>
        /// <param name='appId'> If set, will launch MTS from app id.</param>
        void Show(string appId);

        /// <summary>
        /// Launches the test suite view controller.
        /// </summary>
        void Show();
    }
}
