// Заглушка: стоит вместо пакетов ReactiveUI.Fody и ReactiveUI.Validation, которых NuGet здесь не раздаёт.
// Объявляет только то, что вызывают файлы SetUp; собирается только вне Windows (на Windows — настоящие пакеты).
// Без ткача Fody свойства с [Reactive] не сообщают об изменениях: WPF-программа здесь лишь собирается, но не запускается.

namespace ReactiveUI.Fody.Helpers
{
    /// <summary>Помечает свойство, которое ткач ReactiveUI.Fody делает реактивным.</summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class ReactiveAttribute : System.Attribute
    {
    }
}

namespace ReactiveUI.Validation.Contexts
{
    /// <summary>Контекст валидации модели представления.</summary>
    public class ValidationContext
    {
    }
}

namespace ReactiveUI.Validation.Abstractions
{
    using ReactiveUI.Validation.Contexts;

    /// <summary>Модель представления, у которой есть контекст валидации.</summary>
    public interface IValidatableViewModel
    {
        ValidationContext ValidationContext { get; }
    }
}

namespace ReactiveUI.Validation.Extensions
{
    /// <summary>Только чтобы пространство имён, названное в using, существовало в сборке.</summary>
    public static class ValidatableViewModelExtensions
    {
    }
}
