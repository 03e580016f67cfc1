using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using SelvaTor.Controls;
using SelvaTor.Data;
using SelvaTor.Services;
using SelvaTor.ViewModels;
using PokemonSim.Core.Damage;
using PokemonSim.Core.Engine.BattleEngine;
using PokemonSim.Core.Models;
using PokemonSim.Core.Models.Pokemon;
using PokemonSim.Core.Turn;
using SkiaSharp;

namespace SelvaTor.Views;

public partial class DamageCalculatorWindow : Window
{
}
