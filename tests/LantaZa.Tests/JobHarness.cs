using System;
using LantaZa.Device;
using LantaZa.PortalService;
using Xunit;

namespace LantaZa.Tests
{
    /// <summary>
    /// DisableParallelization keeps this collection from running alongside any other, since the
    /// service URL lives in a process-wide variable.
    /// </summary>
    [CollectionDefinition("Device", DisableParallelization = true)]
    public class DeviceCollection
    {
    }

    /// <summary>A job's setup: a fresh portal service in-process, the app pointed at it, and a new phone.</summary>
    public sealed class JobHarness : IDisposable
    {
        public JobHarness()
        {
            // The service starts first, so its Url exists before the variable is set.
            Service = PortalServiceHost.Start();
            // Each job points the variable at its own fresh service, so store changes never carry
            // over between tests.
            Environment.SetEnvironmentVariable("LANTAZA_SERVICE_URL", Service.Url);
            Phone = new Phone();
        }

        public PortalServiceHost Service { get; }

        public Phone Phone { get; }

        /// <summary>Starts the app and signs in on the login page; returns the screen after it.</summary>
        public string SignIn(string loginName, string password, string tpa = "LANTAZA")
        {
            Phone.Start();
            Phone.Run("type fieldOne " + loginName);
            Phone.Run("type fieldTwo " + password);
            Phone.Run("type fieldThree " + tpa);
            return Phone.Run("tap signInLyt");
        }

        public void Dispose() => Service.Dispose();
    }
}
