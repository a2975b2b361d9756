/*
 * Shows MaterialDesign DialogHost dialogs one at a time. The opened handler stores the session,
 * the closing handler clears it, and CloseDialog closes whichever session is stored. While a
 * session is stored, ShowDialog returns null at once instead of opening a second dialog.
 */
using System;
using System.Threading.Tasks;

using MaterialDesignThemes.Wpf;

namespace ZendaRo.Services.DialogService
{
    public class DialogService : IDialogService
    {
        private DialogSession dialogSession;

        public async Task<object> ShowDialog(object content)
        {
            if (dialogSession != null)
            {
                return null;
            }

            return await DialogHost.Show(content, OpenedEventHandler, ClosingEventHandler);
        }

        public bool CloseDialog()
        {
            if (dialogSession == null)
            {
                return false;
            }

            dialogSession.Close();
            // Cleared here as well as in the closing handler, so a second CloseDialog call reports
            // false.
            dialogSession = null;

            return true;
        }

        private void OpenedEventHandler(object sender, DialogOpenedEventArgs eventargs)
        {
            dialogSession = eventargs.Session;
        }

        private void ClosingEventHandler(object sender, DialogClosingEventArgs eventargs)
        {
            dialogSession = null;
        }
    }
}
