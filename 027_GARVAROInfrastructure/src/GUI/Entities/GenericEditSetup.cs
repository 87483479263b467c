using System.Windows.Forms;

namespace GARVARO.Infrastructure.GUI.Entities
{
    /// <summary>
    /// Class keeps information about setup of dialog
    /// </summary>
    public class GenericEditSetup
    {
        /// <summary>
        /// May be null; it is passed straight on as the owner of the standalone dialog.
        /// </summary>
        private Form _parentForm;
        private string _caption;
        private string _title;
        private string _labelFirst;
        /// <summary>
        /// Null or empty means a one-field dialog; GenericEditPage then hides the second row.
        /// </summary>
        private string _labelSecond;
        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="parentForm">Parent form</param>
        /// <param name="caption">Text to be shown in banner of dialog</param>
        /// <param name="title">Label on page above editable parameters</param>
        /// <param name="labelFirst">Label of first parameter</param>
        /// <param name="labelSecond">Label of second parameter</param>
        public GenericEditSetup(Form parentForm, string caption, string title, string labelFirst, string labelSecond = null)
        {
            SetParentForm(parentForm);
            SetCaption(caption);
            SetTitle(title);
            SetLabelFirst(labelFirst);
            SetLabelSecond(labelSecond);
        }
        /// <summary>
        /// Parent form
        /// </summary>
        public Form ParentForm
        {
            get { return _parentForm; }
        }
        /// <summary>
        /// Sends parent form to setup
        /// </summary>
        /// <param name="value">Parent form</param>
        private void SetParentForm(Form value)
        {
            _parentForm = value; 
        } 
        /// <summary>
        /// Gets caption to be shown in banner of dialog
        /// </summary>
        public string Caption
        {
            get { return _caption; }
        }
        /// <summary>
        /// Sends caption to setup
        /// </summary>
        /// <param name="value">String with caption value</param>
        private void SetCaption(string value)
        {
            _caption = value;
        }
        /// <summary>
        /// Title of page
        /// </summary>
        public string Title
        {
            get { return _title; }
        }
        /// <summary>
        /// Sends title of page to setup
        /// </summary>
        /// <param name="value">String with value of title</param>
        private void SetTitle(string value)
        {
            _title = value;
        }
        /// <summary>
        /// Label of first parameter to be edited
        /// </summary>
        public string LabelFirst
        {
            get { return _labelFirst; }
        }
        /// <summary>
        /// Sends value of first labels to setup
        /// </summary>
        /// <param name="value">String with value of label</param>
        private void SetLabelFirst(string value)
        {
            _labelFirst = value;
        }
        /// <summary>
        /// Label of second parameter to be edited
        /// </summary>
        public string LabelSecond
        {
            get { return _labelSecond; }
        } 
        /// <summary>
        /// Sends value of second label to setup
        /// </summary>
        /// <param name="value">String with value of label</param>
        private void SetLabelSecond(string value)
        {
            _labelSecond = value;
        }

    }
}
