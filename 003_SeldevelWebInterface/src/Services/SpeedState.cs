/*
 * Declares two separate enums, SidekickStage and OptionSet, each in its own namespace.
 */
using System;
using System.Collections.Concurrent;
using System.Text.Encodings.Web;
using Seldevel.WebInterface.Services;

using static System.DateTime;
using System.Net.NetworkInformation;

namespace Seldevel.WebInterface.Services
{
    public enum SidekickStage
    {
        /// <summary>
        /// Disabled is 0, so a default-initialized SidekickStage is Disabled.
        /// </summary>
        Disabled, Uninitialized, DiscoveringTargets, Running, Done
    }
}

namespace Options
{
    public enum OptionSet
    {
        /// <summary>
        /// Primary is 0 and therefore the default OptionSet.
        /// </summary>
        Primary, Fallback, Strict
    }
}
