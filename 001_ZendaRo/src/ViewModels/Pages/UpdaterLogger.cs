/*
 * Adapts the updater's logging interface to NLog, writing each updater message and its format
 * arguments at Debug level.
 */
using NLog;
using NetSparkleUpdater.Interfaces;

namespace ZendaRo.ViewModels.Pages
{
  public class UpdaterLogger : NetSparkleUpdater.Interfaces.ILogger
  {
    private readonly NLog.ILogger logger;

    public UpdaterLogger(NLog.ILogger logger)
    {
      this.logger = logger;
    }

    public void PrintMessage(string message, params object[] arguments)
    {
      logger.Debug(message, arguments);
    }
  }
}
