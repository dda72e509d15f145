namespace App.Models;

/// <summary>Способ связи с сервером терминалов.</summary>
public enum TerminalConnectMode
{
    HttpOnly,
}
