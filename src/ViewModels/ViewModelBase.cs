/*
 * Shared base giving derived view models property-change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SelvaTor.ViewModels;

public abstract class ViewModelBase : ObservableObject
{
}
