namespace EditItemsWithDetails_RIA
{
    using System.Windows;
    using System.Windows.Controls;
    using System.ServiceModel.DomainServices.Client.ApplicationServices;

    /// <summary>
    /// Application-scoped context that encapsulates the <see cref="DomainContext"/>s used to access
    /// the middle tier. 
    /// This type can be used from within XAML (for example as a data source or as a resource).
    /// </summary>
    public sealed class WebContext : WebContextBase
    {
        /// <summary>
        /// Gets the current instance of the <see cref="WebContext"/>.
        /// </summary>
        public new static WebContext Current
        {
            // The cast throws if the application registered some other WebContextBase subtype as
            // current.
            get
            {
                // The static Current on the base class is hidden by this one so callers get the
                // typed instance without casting.
                return (WebContext)WebContextBase.Current;
            }
        }
    }
}
