using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using SelvaTor.Services;
using SelvaTor.ViewModels;
using SkiaSharp;

namespace SelvaTor.Views;

public partial class DamageCalculatorWindow : Window
{
}
