namespace ZENVAFEN.VALRILOR.ViewModel
{
    using Interfaces;

    /// <summary>
    /// Manages application configuration
    /// </summary>
    public class ConfigurationManager
    {
        /// <summary>
        /// Gets the <see cref="ConfigurationManager" /> associated with the application at the moment
        /// </summary>
        public static ConfigurationManager Instance { get; private set; }

        /// <summary>
        /// Gets the <see cref="IConfiguration" /> associated with the application <see cref="Instance" />
        /// </summary>
        public IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Configures the application configuration system
        /// </summary>
        /// <param name="configuration">The configuration that will be associated with the application <see cref="Instance" /></param>
        public static void Initialize(IConfiguration configuration) { Instance = new ConfigurationManager(configuration); }

        /// <summary>
        /// The constructor is private, so Initialize is the only way to create an instance. Until
        /// Initialize runs, Instance is null, and callers such as the view model's message box
        /// calls would fail.
        /// </summary>
        private ConfigurationManager(IConfiguration configuration)
        {
            Configuration = configuration;
        }
    }
}
