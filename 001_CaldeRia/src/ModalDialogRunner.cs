/*
 * Loads content into an editable page, shows it as a modal dialog over the owner form, and reports
 * whether the user confirmed it.
 */
using System.Windows.Forms;
using GARVARO.Infrastructure.GUI.Dialogs;

internal sealed class ModalDialogRunner
{
    public static bool ShowModal<T>(Form owner, EditablePage<T> page, T content) where T: class
    {
        var result = false;

        // Null content returns false without showing any dialog.
        if (content != null)
        {
            page.SetContent(content);

            // Any result other than OK leaves the result false.
            if (DialogBase.InitStandAlone(owner, page, false, true, true) == DialogResult.OK)
            {
                content = page.GetContent();
                result = true;
            }
        }

        return result;
    }
}
