/*
 * Checks the boundary exception channel over the in-process Remoting transport, and how
 * BundledException builds its message from a bundle's JSON, is found among inner exceptions and
 * matches its recorded type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Connections;
using Metrics;
using Newtonsoft.Json;
using Remoting;
using Seldevel.ExceptionManagement;
using Xunit;

namespace Tests
{
    public class ExceptionTests
    {
        [Fact]
        public void BoundaryExceptionsReachTheClientUntilItUnsubscribes()
        {
            var transport = new InProcessTransport();
            var service = new RemoteExceptionService(transport);
            // The client resolves the service by this name, so the service must have registered
            // itself under it; otherwise Resolve throws.
            var client = new RemoteExceptionClient("BoundaryExceptionService", transport);
            var received = new List<ExceptionBundle>();
            ExceptionHandler handler = received.Add;

            client.BoundaryException += handler;
            service.HandleBoundaryException(new ExceptionBundle(new TimeoutException("late")));
            client.BoundaryException -= handler;
            // This one is raised after unsubscribing, so only the first bundle reaches the list.
            service.HandleBoundaryException(new ExceptionBundle());

            var bundle = Assert.Single(received);
            Assert.True(bundle.WasServiceBoundaryException);
            // The bundle records the exception's full type name and its message.
            Assert.Equal(("System.TimeoutException", "late"), (bundle.ExceptionType, bundle.DisplayMessage));
        }

        [Theory]
        [InlineData("{\"ShortDisplayMessage\":\"short\",\"DisplayMessage\":\"display\"}", "short")]
        [InlineData("{\"DisplayMessage\":\"display\"}", "display")]
        [InlineData("{}", "given")]
        [InlineData("{not json", "The exception could not be rebuilt")]
        public void MessagePrefersTheBundlesTexts(string bundleJson, string message)
        {
            // ShortDisplayMessage wins over DisplayMessage, which wins over the given message;
            // JSON that cannot be parsed gives a fixed fallback text instead.
            Assert.Equal(message, new BundledException("given", bundleJson).Message);
        }

        [Fact]
        public void FindsBundledExceptionsAndMatchesTheirRecordedType()
        {
            var bundled = new BundledException("given", JsonConvert.SerializeObject(new ExceptionBundle(new FileNotFoundException())));
            // It is found one level down, as the outer exception's InnerException.
            Assert.Same(bundled, BundledException.FindBundled(new Exception("outer", bundled)));
            Assert.Null(BundledException.FindBundled(new Exception("outer")));
            Assert.True(bundled.IsException<FileNotFoundException>());
            // Only the recorded type's own name matches, not a base type's.
            Assert.False(bundled.IsException<IOException>());
            // A bundle string of only a space is expected to match no type.
            Assert.False(new BundledException("given", " ").IsException<IOException>());
        }
    }
}
