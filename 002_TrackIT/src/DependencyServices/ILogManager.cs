/*
 * Hands out an ILogger for the calling source file, whose path the compiler fills in.
 */
using System.Runtime.CompilerServices;

namespace TrackIT.DependencyServices
{
    public interface ILogManager
    {
        ILogger GetLog([CallerFilePath] string callerFilePath = "");
    }
}
