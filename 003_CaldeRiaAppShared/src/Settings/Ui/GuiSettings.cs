/*
 * Versioned layout of the main window: size, window state, position, splitter, ribbon, selected
 * tab, toolbar size, target miner group, repository import choice and automatic column sizing,
 * with a memberwise Clone.
 */
using System;
using CaldeRia.Infrastructure.Components;
using System.Drawing;
using System.Windows.Forms;
using CaldeRia.App.Shared.Settings.Types;

namespace CaldeRia.App.Shared.Settings.Ui
{
    [Serializable]
    public sealed class GuiSettings : ConfigVersion
    {
        public const int DefaultToolbarSize = 84;

        public GuiSettings()
        {

        }

        /// <summary>
        /// The window starts at 890 by 680, with a position of (-1, -1) and a splitter distance of
        /// -1.
        /// </summary>
        public Size MainFormSize = new Size(890, 680);
        public FormWindowState MainFormWindowState;
        public Point MainFormPosition = new Point(-1, -1);

        public int SplitterDistance = -1;
        public bool RibbonExpanded = true;

        public MainTab SelectedTab = MainTab.Miner;

        /// <summary>
        /// Starts at DefaultToolbarSize, which is 84.
        /// </summary>
        public int ToolbarSize = DefaultToolbarSize;
        public bool SetToolbarSize;

        public int TargetMinerGroupId;

        public RepoImportType RepoImport;
        public bool UseAutoColumnSize = true;
    
        public GuiSettings Clone()
        {
            // Size and Point are structs, so the clone's size and position are independent copies.
            GuiSettings clone = (GuiSettings)this.MemberwiseClone();
            return clone;
        }
}
}
