// Replacement of the Synelin backend: starts SynelinServer, e.g.
//   dotnet run --project stubs/SynelinApi -- --urls http://127.0.0.1:5080
namespace SynelinApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            SynelinServer.Build(args).Run();
        }
    }
}
