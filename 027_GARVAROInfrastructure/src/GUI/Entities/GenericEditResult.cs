namespace GARVARO.Infrastructure.GUI.Entities
{
    /// <summary>
    /// Class keeps information about result of dialog
    /// </summary>
    public class GenericEditResult
    {
        private bool _dialogResultOk;
        private string _textFirst;
        private string _textSecond;

        public GenericEditResult()
        {
        }

        // True if user closed the dialog with OK, false otherwise
        public bool DialogResultOk
        {
            get { return _dialogResultOk; }
            set { _dialogResultOk = value; }
        }
        /// <summary>
        /// Value of first parameter in dialog
        /// </summary>
        public string TextFirst
        {
            get { return _textFirst; }
            set { _textFirst = value; }
        }
        /// <summary>
        /// Value of second parameter in dialog
        /// </summary>
        public string TextSecond
        {
            get { return _textSecond; }
            set { _textSecond = value; }
        }
        
    }
}
