namespace SelvaTor.Services;

/// <summary>One admin login, as an AdminLoginListItem holds it.</summary>
public sealed record AdminLoginInfo;
