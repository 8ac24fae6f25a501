namespace QuaroFen.ArtemisManager.Models
{
    /// <summary>
    /// State shown by a progress control. When IsDeterministic is false, PercentComplete may carry
    /// no meaning.
    /// </summary>
    public class GenericProgress
    {
        /// <summary>
        /// Gets or sets the entire process information.
        /// </summary>
        /// <value>The information.</value>
        public string MainTitle { get; set; }

        /// <summary>
        /// Gets or sets more information associated with the individual stage.
        /// </summary>
        /// <value>More information.</value>
        public string MoreInformation { get; set; }

        /// <summary>
        /// Gets or sets the percent complete.
        /// </summary>
        /// <value>The percent complete.</value>
        public int PercentComplete { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is deterministic.
        /// </summary>
        /// <value><c>true</c> if this instance is deterministic; otherwise, <c>false</c>.</value>
        public bool IsDeterministic { get; set; }
    }
}
