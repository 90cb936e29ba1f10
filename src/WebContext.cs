namespace SilverlightApplication1
{
    using System.Windows.Ria;

    /// <summary>
    /// The application context for the current session.
    /// </summary>
    public sealed partial class WebContext : WebContextBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebContext"/> class.
        /// </summary>
        public WebContext()
        {
        }

        /// <summary>
        /// Gets the instance of the context for the application.
        /// </summary>
        public new static WebContext Current
        {
            // The cast fails if the current base context is not a WebContext instance.
            get
            {
                return (WebContext)WebContextBase.Current;
            }
        }
    }
}
