/*
 * Extends the view-model contract with an initializer that takes an untyped navigation parameter.
 */
namespace Synelin.Abstractions
{
    public interface INavigableViewModel : IViewModel
    {
        void InitWithNavParam(object navParam);
    }
}
