/*
 * The three difficulties. Their names double as the keys in boss files.
 */
namespace SelvaTor.ViewModels;

public enum BossDifficulty
{
    Easy,
    Medium,
    Hard
}
