namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Stops an operation that would run with an attribute configuration that is missing or not
    /// valid (not built, or with validation errors).
    /// </summary>
    public static class ConfigurationValidator
    {
        public static void ThrowIfConfigNotValid(AttributeConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new GaltenixException("No attribute configuration is selected.");
            }
            if (!configuration.IsValid)
            {
                throw new GaltenixException("The attribute configuration \"{0}\" is not valid. {1}".FormatWith(configuration.Name, configuration.ValidateErrorMsgs));
            }
        }
    }
}
