/*
 * Builds a WinForms context menu for live video. Its Replay submenu has one item per ReplayOffset
 * that ReplayOffset.Enumerate returns for the camera. When the camera is PTZ-enabled, the menu
 * also has Select and Modify preset items. Each click asks the matching command on the injected
 * commands object CanExecute before Execute. The replay items pass the offset stored in their Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PelcoPlugin.Interfaces;
using PelcoPlugin.Properties;
using Label = System.Windows.Forms.Label;
using PelcoPlugin.Models;

namespace PelcoPlugin.UI.WinFormControls
{
    public class LiveVideoContextMenuStrip : ContextMenuStrip
    {
        private readonly ILiveVideoContexMenuCommands _commands;

        /// <summary>
        /// Number pickers whose NumberUpDown receives focus when the matching preset dropdown
        /// opens.
        /// </summary>
        private SelectNumberLabeledControl _selectPresetXControl;
        private SelectNumberLabeledControl _modifyPresetXControl;
        private CameraModel _camera;

        public LiveVideoContextMenuStrip(ILiveVideoContexMenuCommands commands, CameraModel camera)
        {
            _commands = commands;
            // PTZ support is read from the camera once, so the menu's preset items reflect the
            // camera at construction time.
            IsPtzEnabled = camera.IsPTZEnabled;
            _camera = camera;

            // _camera must already be assigned here, because the replay submenu enumerates offsets
            // for it.
            CreateReplayMenu();
            CreatePresetMenu(IsPtzEnabled);
        }

        public bool IsPtzEnabled
        {
            get;
            private set;
        }

        private void CreatePresetMenu(Boolean ptzEnabled)
        {
            if (IsPtzEnabled)
            {
                CreateSelectPresetsSubMenu();
                CreateModifyPresetsSubMenu();
            }
        }

        private void CreateReplayMenu()
        {
            var replayMenu = new ToolStripMenuItem(Properties.Resources.ContextMenuReplay);

            List<ReplayOffset> replayMenuItems = ReplayOffset.Enumerate(_camera);

            foreach (ReplayOffset item in replayMenuItems)
            {
                // The Tag carries the offset so the shared click handler can tell which replay
                // item was chosen.
                var subMenu = new ToolStripMenuItem(item.Label) { Tag = item };
                subMenu.Click += ReplayMenuItem_Click;

                replayMenu.DropDownItems.Add(subMenu);
            }

            Items.Add(replayMenu);
        }

        private void CreatePresetMenu()
        {
            if (IsPtzEnabled)
            {
                CreateSelectPresetsSubMenu();
                CreateModifyPresetsSubMenu();
            }
        }

        private void CreateSelectPresetsSubMenu()
        {
            var selectPresetSubMenu = new ToolStripMenuItem(Resources.ContextMenuSelectPresetSubMenu);
            selectPresetSubMenu.Click += ToolStripGotoPresetMenuItem_Click;
            selectPresetSubMenu.DropDownOpened += ToolStripGotoPresetMenuItem_DropDownOpened;

            Items.Add(selectPresetSubMenu);
        }

        private void ToolStripGotoPresetMenuItem_Click(object sender, EventArgs e)
        {
            // A null commands object or a false CanExecute makes the click do nothing.
            if (_commands != null && _commands.GotoPresetCommand.CanExecute(null))
            {
                _commands.GotoPresetCommand.Execute(null);
            }
        }

        private void CreateModifyPresetsSubMenu()
        {
            var modifyPresetSubMenu = new ToolStripMenuItem(Resources.ContextMenuModifyPresetSubMenu);

            modifyPresetSubMenu.Click += ToolStripSetPresetMenuItem_Click;
            modifyPresetSubMenu.DropDownOpened += ToolStripSetPresetMenuItem_DropDownOpened;

            Items.Add(modifyPresetSubMenu);
        }

        private void ToolStripSetPresetMenuItem_Click(object sender, EventArgs e)
        {
            if (_commands != null && _commands.SetPresetCommand.CanExecute(null))
            {
                _commands.SetPresetCommand.Execute(null);
            }
        }

        private void ReplayMenuItem_Click(object sender, EventArgs e)
        {
            // The cast holds for items built in CreateReplayMenu, which all store a ReplayOffset
            // in Tag.
            var tag = (ReplayOffset)((ToolStripMenuItem)sender).Tag;

            if (_commands != null && _commands.ReplayCommand.CanExecute(tag))
            {
                _commands.ReplayCommand.Execute(tag);
            }
            else
            {
                // When no commands object exists or the offset cannot replay, the user sees a
                // message instead.
                System.Windows.Forms.MessageBox.Show(Properties.Resources.NoReplayVideoFoundToPlayMessage);
            }
        }

        private void ToolStripGotoPresetMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            // Selects the first character of the number box and focuses it, so a typed digit
            // replaces it.
            _selectPresetXControl.NumberUpDown.Select(0, 1);
            _selectPresetXControl.NumberUpDown.Focus();
        }

        private void ToolStripSetPresetMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            _modifyPresetXControl.NumberUpDown.Select(0, 1);
            _modifyPresetXControl.NumberUpDown.Focus();
        }
    }
}
