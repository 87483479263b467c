using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace GARVARO.Infrastructure.GUI.Dialogs
{
    /// <summary>
    /// Represents page that is part of Dialog. Should not be used directly.
    /// </summary>
    public class DialogPage : UserControl
    {
        /// <summary>
        /// Set through the DialogBase property; nothing in this class assigns it.
        /// </summary>
        private DialogBase _parentBase;
        private string _text;
        private bool _beginGroup;
        private string _helpTopic;

        private bool _isSubItem;
        private bool _abortStandaloneDialog;

        /// <summary>
        /// Shown in the dialog header; links in it are reported to OnExtraHeaderClick.
        /// </summary>
        private string _extraHeaderText;
        
        /// <summary>
        /// If page can't be displayed/is not initialized yet (e.g. platform not supported)
        /// </summary>
        private bool _isInitialized;

        private IContainer components;

        public DialogPage()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Set to true to have sub-items enumerated as X.Y where X is the position of begin-group item.
        /// </summary>
        public bool IsBeginGroup
        {
            get { return _beginGroup; }
            set { _beginGroup = value; }
        }

        public string HelpTopic
        {
            get { return _helpTopic; }
            set { _helpTopic = value; }
        }

        public bool IsSubItem
        {
            get { return _isSubItem; }
            set { _isSubItem = value; }
        }

        public bool AbortStandaloneDialog
        {
            get { return _abortStandaloneDialog; }
            set { _abortStandaloneDialog = value; }
        }

        public string ExtraHeaderText
        {
            get { return _extraHeaderText; }
            set { _extraHeaderText = value; }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
            set { _isInitialized = value; }
        }
        
        public DialogBase DialogBase
        {
            get { return _parentBase; }
            set { _parentBase = value; }
        }


        /// <summary>
        /// Text is kept in a private field rather than passed to the control, so setting it never
        /// repaints the page itself.
        /// </summary>
        [ DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
         Bindable(true), EditorBrowsable(EditorBrowsableState.Always),
         Browsable(true)]
        public override string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        #endregion


        /// <summary>
        /// Called when dialog window is instantiated.
        /// Set page._parentBase here.
        /// </summary>
        public virtual void OnInit()
        {

        }

        /// <summary>
        /// Called once after OnInit is called on parent dialog.
        /// At this point you should manually bind controls to logic.
        /// </summary>
        public virtual void OnShow()
        {
            
        }

        /// <summary>
        /// Called by parent dialog on leaving page. Parent return value checked and if not true dialog will not allow to leave page.
        /// </summary>
        /// <returns>If false, dialog will not allow leaving this page</returns>
        public virtual bool OnValidation()
        {
            return true;
        }

        /// <summary>
        /// Called by parent dialog after validation on leaving page is done. All controls automatically binded to data are saved
        /// right after calling this method.
        /// </summary>
        public virtual void OnSave()
        {
            
        }

        /// <summary>
        /// Called by parent dialog on leaving page. See also OnValidation.
        /// </summary>
        public virtual void OnLeave()
        {
            
        }

        /// <summary>
        /// Called once on closing dialog.
        /// </summary>
        public virtual void OnClose()
        {
            
        }

        /// <summary>
        /// Receives the href of a link clicked in ExtraHeaderText; the default ignores it.
        /// </summary>
        public virtual void OnExtraHeaderClick(string href)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DoubleBuffered = true;
            Name = "DialogPage";
            Size = new Size(300, 300);
            ResumeLayout(false);
        }
    }
}
