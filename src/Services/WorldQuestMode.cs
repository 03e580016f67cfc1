namespace SelvaTor.Services;

/// <summary>Whether World Quest Mode is on; windows that belong to it follow ActiveChanged.</summary>
public static class WorldQuestMode
{
    public static bool IsActive { get; private set; }

    public static event Action? ActiveChanged;

    public static void Start()
    {
        IsActive = true;
        ActiveChanged?.Invoke();
    }

    public static void End()
    {
        IsActive = false;
        ActiveChanged?.Invoke();
    }
}
