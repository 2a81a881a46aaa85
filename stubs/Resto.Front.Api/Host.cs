// Stand-in for the host and its plugin API: what the plugin calls, and a Main that starts and
// stops it. The host checks the licence PluginLicenseModuleId names before it loads a plugin;
// this has no licence server and no check: its runs begin behind that check.
using System;
using System.Linq;
using System.Reflection;

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.Attributes.JetBrains
{
    public sealed class PublicAPIAttribute : Attribute
    {
    }
}

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message, Exception error);
    }

    public interface IOperationService
    {
        Terminal GetHostTerminal();

        Restaurant GetHostRestaurant();
    }

    public sealed class Terminal
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public sealed class Restaurant
    {
        public string CompanyName { get; set; }

        public Guid DepartmentId { get; set; }
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }

        public static IOperationService Operations { get; set; }
    }

    internal sealed class Host : ILog, IOperationService
    {
        private Terminal terminal;
        private Restaurant restaurant;

        private static void Main(string[] args)
        {
            var host = new Host
            {
                terminal = new Terminal { Id = Guid.NewGuid(), Name = args[1] },
                restaurant = new Restaurant { CompanyName = args[2], DepartmentId = Guid.NewGuid() },
            };
            PluginContext.Log = host;
            PluginContext.Operations = host;
            var type = Assembly.LoadFrom(args[0]).GetTypes().Single(item => typeof(IFrontPlugin).IsAssignableFrom(item));
            using ((IFrontPlugin)Activator.CreateInstance(type))
            {
                Console.In.ReadToEnd();
            }
        }

        public void Info(string message) => Console.WriteLine("INFO " + message);

        public void Warn(string message) => Console.WriteLine("WARN " + message);

        public void Error(string message, Exception error) => Console.WriteLine($"ERROR {message} ({error?.GetType()})");

        public Terminal GetHostTerminal() => this.terminal;

        public Restaurant GetHostRestaurant() => this.restaurant;
    }
}
