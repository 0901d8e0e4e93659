namespace Synelin.Service.Abstractions.Base
{
    /// <summary>
    /// Marks the HTTP helper base that every service derives from.
    /// </summary>
    public interface IServiceBase
    {
    }
}
