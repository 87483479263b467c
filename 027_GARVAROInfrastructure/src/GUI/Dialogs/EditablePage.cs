namespace GARVARO.Infrastructure.GUI.Dialogs
{
    /// <summary>
    /// Dialog page that edits one object: the content is handed in before the dialog shows and read
    /// back after OK.
    /// </summary>
    public class EditablePage<T> : DialogPage where T : class
    {
        private T _content;

        public virtual void SetContent(T content)
        {
            _content = content;
        }

        public virtual T GetContent()
        {
            return _content;
        }
    }
}
