/*
 * Declares one delegate type for a method that returns an NGraphics image canvas for a given size.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace Seldevel.WebInterface.Services
{
    public delegate NGraphics.IImageCanvas CanvasCreationDelegate(NGraphics.Size size);
}
