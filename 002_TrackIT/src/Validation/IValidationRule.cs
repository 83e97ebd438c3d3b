namespace TrackIT.Validation
{
    /// <summary>
    /// Validation rule for entry field 
    /// </summary>
    public interface IValidationRule<T>
    {
        /// <summary>
        /// Message to display when validation fails
        /// </summary>
        string ValidationMessage { get; set; }

        /// <summary>
        /// Check the validity of the value.
        /// </summary>
        bool Check(T value);
    }
}
