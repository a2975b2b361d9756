using System;

namespace ZendaRo.Services
{
    /// <summary>
    /// Handles an exception of a task that was fired and forgotten.
    /// </summary>
    public interface IErrorHandler
    {
        void HandleError(Exception ex);
    }
}
