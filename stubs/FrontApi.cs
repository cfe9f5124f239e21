// Stands in for the POS host's plugin API (Resto.Front.Api), which only the host supplies and no
// registry serves: the members this plug-in calls, and HostStandIn, which plays the host's side
// for the example and the tests. The host's licence check is not rebuilt here.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// The host sets these before it creates the plugin.
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
    }

    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
    }

    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        string Name { get; }
        string DepartmentCode { get; }
    }

    public interface IOrder
    {
        int Number { get; }
        OrderStatus Status { get; }
    }

    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        Deleted
    }

    public sealed class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity)
        {
            Entity = entity;
        }

        public T Entity { get; }
    }

    /// <summary>
    /// Plays the host's side: its log writes each line to the console and keeps it in Lines, this
    /// machine is the terminal, the restaurant is the one it was given, and RaiseOrderChanged
    /// raises an order change.
    /// </summary>
    public sealed class HostStandIn : ILog, IOperationService, INotificationService, ITerminal, IRestaurant
    {
        private readonly Subject<EntityChangedEventArgs<IOrder>> orderChanged = new Subject<EntityChangedEventArgs<IOrder>>();
        private readonly string restaurantName;

        public HostStandIn(string restaurantName, string departmentCode)
        {
            this.restaurantName = restaurantName;
            DepartmentCode = departmentCode;
        }

        public List<string> Lines { get; } = new List<string>();

        public Guid Id { get; } = Guid.NewGuid();
        string ITerminal.Name => Environment.MachineName;
        string IRestaurant.Name => restaurantName;
        public string DepartmentCode { get; }

        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => orderChanged;

        public ITerminal GetHostTerminal() => this;
        public IRestaurant GetHostRestaurant() => this;

        public void RaiseOrderChanged(int number, OrderStatus status) =>
            orderChanged.OnNext(new EntityChangedEventArgs<IOrder>(new Order { Number = number, Status = status }));

        public void Info(string message) => Write("INFO " + message);
        public void Warn(string message) => Write("WARN " + message);
        public void Error(string message) => Write("ERROR " + message);
        public void Error(string message, Exception exception) =>
            Write("ERROR " + message + " [" + exception.GetType().Name + ": " + exception.Message + "]");

        private void Write(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }

        private sealed class Order : IOrder
        {
            public int Number { get; set; }
            public OrderStatus Status { get; set; }
        }
    }
}
