/*
 * Declares WebColumnType, a thirteen-member enum with no explicit values, so its members number
 * from zero in declaration order.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Reflection.Emit;
using Seldevel.WebInterface.Services;

using System.ComponentModel.DataAnnotations;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System.ComponentModel.DataAnnotations.Schema;

namespace Seldevel.WebInterface.Models
{
    public enum WebColumnType
    {
        /// <summary>
        /// Hop is 0 and RouteLength is 12; inserting or reordering a member changes the number of
        /// every member after it.
        /// </summary>
        Hop, ErrCount, PacketLoss, IPAddress, DNSName, Avg, Min, Max, Cur, Graph, User, Agent, RouteLength
    }
}
