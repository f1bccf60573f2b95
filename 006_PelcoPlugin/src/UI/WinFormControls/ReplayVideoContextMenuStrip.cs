/*
 * Builds a context menu for recorded video with six items: mark export start, mark export stop,
 * export video, save image, copy to clipboard and print. Each item is created hidden and wired to
 * a handler that runs the matching command on the injected commands object only when
 * CanExecute(null) is true. Nothing in this class makes the items visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PelcoPlugin.Interfaces;

namespace PelcoPlugin.UI.WinFormControls
{
    public class ReplayVideoContextMenuStrip : ContextMenuStrip
    {
        private readonly IReplayVideoContextMenuCommands _commands;

        private System.ComponentModel.IContainer components;
        private ToolStripMenuItem MarkExportStartToolStripMenuItem;
        private ToolStripMenuItem MarkExportStopToolStripMenuItem;
        private ToolStripMenuItem PrintImageToolStripMenuItem;
        private ToolStripMenuItem CopyImageToClipboardToolStripMenuItem;
        private ToolStripMenuItem ExportVideoToolStripMenuItem;
        private ToolStripMenuItem SaveImageToolStripMenuItem;

        /// <summary>
        /// This constructor leaves _commands null, so every item click here does nothing.
        /// </summary>
        public ReplayVideoContextMenuStrip()
        {
            InitializeComponent();
        }

        public ReplayVideoContextMenuStrip(IReplayVideoContextMenuCommands commands)
        {
            _commands = commands;
            InitializeComponent();
        }

        private void CopyImageToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each handler below repeats this null and CanExecute check before running its own
            // command.
            if (_commands != null && _commands.CopyClipBoardCommand.CanExecute(null))
            {
                _commands.CopyClipBoardCommand.Execute(null);
            }
        }

        private void ExportVideoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_commands != null && _commands.ExportVideoCommand.CanExecute(null))
            {
                _commands.ExportVideoCommand.Execute(null);
            }
        }

        private void MarkExportStartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_commands != null && _commands.MarkStartCommand.CanExecute(null))
            {
                _commands.MarkStartCommand.Execute(null);
            }
        }

        private void MarkExportStopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_commands != null && _commands.MarkStopCommand.CanExecute(null))
            {
                _commands.MarkStopCommand.Execute(null);
            }
        }

        private void PrintImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_commands != null && _commands.PrintImageCommand.CanExecute(null))
            {
                _commands.PrintImageCommand.Execute(null);
            }
        }

        private void SaveImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_commands != null && _commands.SaveImageCommand.CanExecute(null))
            {
                _commands.SaveImageCommand.Execute(null);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The items are added in the order start, stop, export, save, copy, print, which sets
        /// their menu order regardless of the order they are created.
        /// </summary>
        private void InitializeComponent()
        {
            this.MarkExportStartToolStripMenuItem = new ToolStripMenuItem();
            this.MarkExportStopToolStripMenuItem = new ToolStripMenuItem();
            this.PrintImageToolStripMenuItem = new ToolStripMenuItem();
            this.CopyImageToClipboardToolStripMenuItem = new ToolStripMenuItem();
            this.ExportVideoToolStripMenuItem = new ToolStripMenuItem();
            this.SaveImageToolStripMenuItem = new ToolStripMenuItem();
            this.SuspendLayout();

            this.MarkExportStartToolStripMenuItem.Name = "MarkExportStartToolStripMenuItem";
            this.MarkExportStartToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.MarkExportStartToolStripMenuItem.Text = "Mark Export Start";
            this.MarkExportStartToolStripMenuItem.Visible = false;
            this.MarkExportStartToolStripMenuItem.Click += MarkExportStartToolStripMenuItem_Click;

            this.MarkExportStopToolStripMenuItem.Name = "MarkExportStopToolStripMenuItem";
            this.MarkExportStopToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.MarkExportStopToolStripMenuItem.Text = "Mark Export Stop";
            this.MarkExportStopToolStripMenuItem.Visible = false;
            this.MarkExportStopToolStripMenuItem.Click += MarkExportStopToolStripMenuItem_Click;

            this.PrintImageToolStripMenuItem.Name = "PrintImageToolStripMenuItem";
            this.PrintImageToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.PrintImageToolStripMenuItem.Text = "Print Image";
            this.PrintImageToolStripMenuItem.Visible = false;
            this.PrintImageToolStripMenuItem.Click += PrintImageToolStripMenuItem_Click;

            this.CopyImageToClipboardToolStripMenuItem.Name = "CopyImageToClipboardToolStripMenuItem";
            this.CopyImageToClipboardToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.CopyImageToClipboardToolStripMenuItem.Text = "Copy Image To Clipboard";
            this.CopyImageToClipboardToolStripMenuItem.Visible = false;
            this.CopyImageToClipboardToolStripMenuItem.Click += CopyImageToClipboardToolStripMenuItem_Click;

            this.ExportVideoToolStripMenuItem.Name = "ExportVideoToolStripMenuItem";
            this.ExportVideoToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.ExportVideoToolStripMenuItem.Text = "Export Video";
            this.ExportVideoToolStripMenuItem.Visible = false;
            this.ExportVideoToolStripMenuItem.Click += ExportVideoToolStripMenuItem_Click;

            this.SaveImageToolStripMenuItem.Name = "SaveImageToolStripMenuItem";
            this.SaveImageToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.SaveImageToolStripMenuItem.Text = "Save Image";
            this.SaveImageToolStripMenuItem.Visible = false;
            this.SaveImageToolStripMenuItem.Click += SaveImageToolStripMenuItem_Click;

            this.Items.AddRange(new ToolStripItem[]
            {
                this.MarkExportStartToolStripMenuItem,
                this.MarkExportStopToolStripMenuItem,
                this.ExportVideoToolStripMenuItem,
                this.SaveImageToolStripMenuItem,
                this.CopyImageToClipboardToolStripMenuItem,
                this.PrintImageToolStripMenuItem
            });
            this.Size = new System.Drawing.Size(211, 136);
            this.ResumeLayout(false);
        }
    }
}
