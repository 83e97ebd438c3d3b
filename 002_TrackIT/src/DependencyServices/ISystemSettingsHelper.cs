/*
 * Contract that turns a DateTime into a local date-time string.
 */
using System;

namespace TrackIT.DependencyServices
{
    public interface ISystemSettingsHelper
    {
        string GetLocalDateTimeToString(DateTime DateTime);
    }
}
