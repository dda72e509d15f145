using System.Collections.Generic;

namespace SetUp.Wpf.Models
{
    /// <summary>Компонент из манифеста обновлений в списке окна.</summary>
    public class Component
    {
        public string Name { get; set; } = string.Empty;

        public string Type { get; set; } = string.Empty;

        public string? Version { get; set; }

        public string? InstallPath { get; set; }

        public bool IsInactive { get; set; }

        public string? InactiveReason { get; set; }

        /// <summary>Метки плитки: тип и версия.</summary>
        public IEnumerable<string> Tags => new[] { Type, Version ?? "latest" };
    }
}
