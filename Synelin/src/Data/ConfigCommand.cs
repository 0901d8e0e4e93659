namespace Synelin.Data.Command
{
    /// <summary>
    /// Values that a view model sends its page (SendValueToXaml); 1 makes the log-in and
    /// forgotten-password pages slide between their phone and e-mail fields.
    /// </summary>
    public enum ConfigCommand
    {
        ResfreshPassword = 1
    }
}
