/*
 * Pairs an AdminLoginInfo with a string; record equality compares both members.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SelvaTor.Services;

namespace SelvaTor.ViewModels;

public sealed record AdminLoginListItem(AdminLoginInfo Login, string Text);
