namespace SelvaTor.Tracking.Capture;

/// <summary>
/// The default IsClientProcessRunning treats a discovery error as running, so an error never
/// reports the client as closed.
/// </summary>
public interface IWindowCaptureService
{
    string PlatformName { get; }
    bool IsAvailable { get; }
    string? LastError { get; }
    IReadOnlyList<ClientWindowInfo> FindClientWindows(string processName);
    /// <summary>
    /// Takes the Handle of a window returned by FindClientWindows.
    /// </summary>
    void SelectWindow(long handle);
    void ClearSelectedWindow();
    bool HasSelectedClient { get; }
    byte[]? CaptureSelectedWindowPng();

    /// <summary>
    /// True when the battle-client process is currently open. By default this is
    /// inferred from window discovery: any client window found, or a discovery error.
    /// </summary>
    bool IsClientProcessRunning(string processName) => FindClientWindows(processName).Count > 0 || LastError is not null;
}
