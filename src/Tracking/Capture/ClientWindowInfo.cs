/*
 * Holds one discovered window's handle, owning process id and display name, all required at
 * creation.
 */
namespace SelvaTor.Tracking.Capture;

public sealed class ClientWindowInfo
{
    public required long Handle { get; init; }
    public required int ProcessId { get; init; }
    public required string DisplayName { get; init; }
}
