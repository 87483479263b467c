/*
 * Holds one set of UI theme values: colours for the tree view, item panel, controls, links, title
 * bar, dialogs and button hover text, plus five temperature colours kept as strings and a flag for
 * dialog content borders. All members are plain read-write properties over fields, with no
 * defaults or validation, so any value left unassigned stays Color.Empty, null or false. Nothing
 * here picks a mode or applies the colours; a consumer fills an instance and reads it back.
 */
using System.Drawing;

namespace CaldeRia.App.Shared.MiningUi.Theme
{
    public class ColorMode
    {
        /// <summary>
        /// The tree members cover the active and inactive selection, the background and text, and
        /// disabled and edit cells, each as its own independent Color.
        /// </summary>
        private Color treeSelectDark;
        private Color treeSelectInactiveDark;
        private Color treeBackColor;
        private Color treeTextColor;
        private Color treeDisabledCell;
        private Color treeEditCell;
        private Color itemPanelTextColor;
        /// <summary>
        /// Unlike every other colour member, the temperature colours are strings rather than Color
        /// values. No conversion to Color happens here, so their format is left to the code that
        /// reads them.
        /// </summary>
        private string temperatureGreen;
        private string temperatureRed;
        private string temperatureOrange;
        private string temperatureYellow;
        private string temperatureBlue;
        private Color controlText;
        private Color linkColor;
        /// <summary>
        /// The title and dialog colours are separate fields, so changing the title bar does not
        /// affect the dialog title text, and the reverse.
        /// </summary>
        private Color titleBackColor;
        private Color titleTextColor;
        private Color dialogClient;
        private Color dialogBack;
        private Color dialogTitleText;
        private Color dialogInnerBorder;
        /// <summary>
        /// HasDialogContentBorders is the only boolean member. It starts as false, so a new
        /// instance reports no dialog content borders unless a caller sets it.
        /// </summary>
        private bool hasDialogContentBorders;
        private Color simpleButtonHoverTextColor;

        public Color TreeSelectDark
        {
            get { return this.treeSelectDark; }
            set { this.treeSelectDark = value; }
        }

        public Color TreeSelectInactiveDark
        {
            get { return this.treeSelectInactiveDark; }
            set { this.treeSelectInactiveDark = value; }
        }

        public Color TreeBackColor
        {
            get { return this.treeBackColor; }
            set { this.treeBackColor = value; }
        }

        public Color TreeTextColor
        {
            get { return this.treeTextColor; }
            set { this.treeTextColor = value; }
        }

        public Color TreeDisabledCell
        {
            get { return this.treeDisabledCell; }
            set { this.treeDisabledCell = value; }
        }

        public Color TreeEditCell
        {
            get { return this.treeEditCell; }
            set { this.treeEditCell = value; }
        }

        public Color ItemPanelTextColor
        {
            get { return this.itemPanelTextColor; }
            set { this.itemPanelTextColor = value; }
        }

        public string TemperatureGreen
        {
            get { return this.temperatureGreen; }
            set { this.temperatureGreen = value; }
        }

        public string TemperatureRed
        {
            get { return this.temperatureRed; }
            set { this.temperatureRed = value; }
        }

        public string TemperatureOrange
        {
            get { return this.temperatureOrange; }
            set { this.temperatureOrange = value; }
        }

        public string TemperatureYellow
        {
            get { return this.temperatureYellow; }
            set { this.temperatureYellow = value; }
        }

        public string TemperatureBlue
        {
            get { return this.temperatureBlue; }
            set { this.temperatureBlue = value; }
        }

        public Color ControlText
        {
            get { return this.controlText; }
            set { this.controlText = value; }
        }

        public Color LinkColor
        {
            get { return this.linkColor; }
            set { this.linkColor = value; }
        }

        public Color TitleBackColor
        {
            get { return this.titleBackColor; }
            set { this.titleBackColor = value; }
        }

        public Color TitleTextColor
        {
            get { return this.titleTextColor; }
            set { this.titleTextColor = value; }
        }

        public Color DialogClient
        {
            get { return this.dialogClient; }
            set { this.dialogClient = value; }
        }

        public Color DialogBack
        {
            get { return this.dialogBack; }
            set { this.dialogBack = value; }
        }

        public Color DialogTitleText
        {
            get { return this.dialogTitleText; }
            set { this.dialogTitleText = value; }
        }

        public Color DialogInnerBorder
        {
            get { return this.dialogInnerBorder; }
            set { this.dialogInnerBorder = value; }
        }

        public bool HasDialogContentBorders
        {
            get { return this.hasDialogContentBorders; }
            set { this.hasDialogContentBorders = value; }
        }

        public Color SimpleButtonHoverTextColor
        {
            get { return this.simpleButtonHoverTextColor; }
            set { this.simpleButtonHoverTextColor = value; }
        }
     }
}
