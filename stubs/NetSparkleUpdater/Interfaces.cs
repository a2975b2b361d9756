// Stand-in for NetSparkleUpdater's interfaces (NetSparkleUpdater.Interfaces).
using NetSparkleUpdater.Enums;

namespace NetSparkleUpdater.Interfaces
{
    public interface ILogger
    {
        void PrintMessage(string message, params object[] arguments);
    }

    /// <summary>
    /// Only AssemblyVersion here; the library's interface also exposes other assembly details such
    /// as company and title.
    /// </summary>
    public interface IAssemblyAccessor
    {
        string AssemblyVersion { get; }
    }

    public interface ISignatureVerifier
    {
        ValidationResult VerifySignatureOfFile(string signature, string binaryPath);
    }
}
