/*
 * WPF command sets that view models expose for moving and zooming a live camera and for the live
 * and replay context menus. Every member is get-only, so views can bind to them but not replace
 * them.
 */
namespace PelcoPlugin.Interfaces {
    using System.Windows.Input;

    public interface ILiveVideoCameraCommands {
        ICommand MoveCommand { get; }
        ICommand StopMovingCommand { get; }
        ICommand ZoomCommand { get; }
    }

    public interface ILiveVideoContexMenuCommands {
        ICommand ReplayCommand { get; }
        ICommand GotoPresetCommand { get; }
        ICommand SetPresetCommand { get; }
    }

    public interface IReplayVideoContextMenuCommands {
        ICommand PrintImageCommand { get; }
        ICommand CopyClipBoardCommand { get; }
        ICommand SaveImageCommand { get; }
        ICommand ExportVideoCommand { get; }
        ICommand MarkStopCommand { get; }
        ICommand MarkStartCommand { get; }
    }
}
