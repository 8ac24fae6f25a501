namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class HWSupportBooleanItem : BooleanItem
    {
        /// <summary>
        /// Selected reflects availability, e.g. FeatureState.HasSupport gives a ticked row.
        /// </summary>
        public HWSupportBooleanItem(string title, FeatureState featureState)
            : base(title, true, featureState == FeatureState.HasSupport)
        {
        }
    }
}
