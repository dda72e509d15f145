using Autofac;

namespace App;

/// <summary>Контейнер приложения, доступный там, где его нельзя получить через конструктор.</summary>
public static class AppContext
{
    public static IContainer Container { get; private set; } = null!;

    public static void SetContainer(IContainer container) => Container = container;
}
