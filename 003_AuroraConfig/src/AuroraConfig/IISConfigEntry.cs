namespace AuroraConfig
{
    /// <summary>
    /// Wrapper class used to control IIS features
    /// </summary>
    public class IISConfigEntry
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the feature.
        /// </summary>
        /// <value>The feature.</value>
        public string Feature { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IISConfigEntry"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IISConfigEntry"/> class.
        /// </summary>
        public IISConfigEntry()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IISConfigEntry"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public IISConfigEntry(string name, string description, bool enabled)
        {
            // The name given is stored as Feature, which holds the component key, e.g. "W3SVC".
            Feature = name;
            Description = description;
            Enabled = enabled;
        }
    }
}
