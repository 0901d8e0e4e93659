/*
 * Declares no members; it is only a concrete type implementing IDataAccessObject.
 */
using Synelin.Data.Abstractions.Base;

namespace Synelin.Data.Base
{
    public class DataAccessObject:IDataAccessObject
    {
    }
}
