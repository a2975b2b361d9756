/*
 * Shows dialog content and returns its result, and closes the open dialog.
 */
using System.Threading.Tasks;

namespace ZendaRo.Services.DialogService
{
    public interface IDialogService
    {
        Task<object> ShowDialog(object content);
        bool CloseDialog();
    }
}
