namespace Synelin.Data.Abstractions.Base
{
    /// <summary>
    /// Marks the data access objects of the data layer.
    /// </summary>
    public interface IDataAccessObject
    {
    }
}
