/*
 * Builds the Autofac container, adds the setup window's own registrations, starts the terminal
 * connect worker, registers ReactiveUI views and binding converters with Splat, and then shows the
 * configurator window. The order matters: the UI culture is set first so every string resolved
 * later uses it, and the container is built and stored before the window is shown.
 */
namespace SetUp
{
  using System;
  using System.Reflection;
  using System.Windows;
  using global::App;
  using global::App.Helpers;
  using global::App.Interfaces;
  using global::App.Workers;
  using SetUp.Localization;
  using Autofac;
  using Autofac.Features.AttributeFilters;
  using ReactiveUI;
  using Serilog;
  using SetUp.Wpf.Converters;
  using SetUp.Wpf.Views;
  using Splat;
  using Terminal.Sdk.Interfaces;
  using ILogger = Serilog.ILogger;
  using wpfViewModels = SetUp.Wpf.ViewModels;

  public partial class App : Application
  {
    public App()
    {
      UiLocalization.Initialize();
      var builder = global::App.Extensions.Builder.ServicesContext
        .AddServices(new ContainerBuilder());

      // Registered as a single instance with the HttpOnly mode and a null last argument, so every
      // resolution shares the one worker created below.
      builder.Register(ctx => new TerminalConnectLoopWorker(
          ctx.Resolve<ITerminalService>(),
          ctx.Resolve<IDeviceService>(),
          ctx.Resolve<IConfigurationService>(),
          ctx.Resolve<ILogger>(),
          global::App.Models.TerminalConnectMode.HttpOnly,
          null))
        .AsSelf()
        .SingleInstance();


      // WithAttributeFiltering lets constructor parameters marked with key filter attributes
      // receive keyed registrations.
      builder.RegisterType<ConfiguratorView>()
        .AsSelf()
        .WithAttributeFiltering();

      builder.RegisterType<wpfViewModels.ConfiguratorViewModel>()
        .AsSelf()
        .WithAttributeFiltering();

      // Without SingleInstance, each resolution of the component view or view model gives a new
      // instance.
      builder.RegisterType<ComponentView>()
        .AsSelf();

      builder.RegisterType<wpfViewModels.ComponentViewModel>()
        .AsSelf();

      var container = builder.Build();
      OldTlcHelper.SetOldTlc(container.Resolve<ILogger>());

      // Resolved only to create the singleton now rather than on first use; the returned instance
      // is discarded.
      container.Resolve<TerminalConnectLoopWorker>();

      Locator.CurrentMutable.RegisterViewsForViewModels(Assembly.GetCallingAssembly());
      // Converters are added as IBindingTypeConverter so ReactiveUI bindings can choose among them
      // by affinity.
      Locator.CurrentMutable.RegisterConstant(new BoolToVisibilityConverter(), typeof(IBindingTypeConverter));
      Locator.CurrentMutable.RegisterConstant(new VisibilityToBoolConverter(), typeof(IBindingTypeConverter));
      Locator.CurrentMutable.RegisterConstant(new NullStringToTrueConverter(), typeof(IBindingTypeConverter));
      Locator.CurrentMutable.RegisterConstant(new NullStringToVisibilityConverter(), typeof(IBindingTypeConverter));

      global::App.AppContext.SetContainer(container);
      container.Resolve<ConfiguratorView>().Show();
    }
  }
}
