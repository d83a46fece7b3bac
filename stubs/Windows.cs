// Stand-in for the Windows Runtime types that Program.cs uses (Microsoft.Windows.SDK.Contracts on
// Windows), with the device setting USERCONSENT: see the README.
using System;
using System.Runtime.InteropServices;
namespace Windows.Foundation
{
    public enum AsyncStatus { Started, Completed, Canceled, Error }
    [ComImport, Guid("00000036-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIInspectable)]
    public interface IAsyncInfo
    {
        AsyncStatus Status { get; }
    }
    [ComImport, Guid("9FC2B0BB-E446-44E2-AA61-9CAB8F636AF2"), InterfaceType(ComInterfaceType.InterfaceIsIInspectable)]
    public interface IAsyncOperation<T> : IAsyncInfo
    {
        T GetResults();
    }
}
namespace Windows.Security.Credentials.UI
{
    using Windows.Foundation;
    public enum UserConsentVerifierAvailability { Available, DeviceNotPresent, NotConfiguredForUser, DisabledByPolicy, DeviceBusy }
    public enum UserConsentVerificationResult { Verified, DeviceNotPresent, NotConfiguredForUser, DisabledByPolicy, DeviceBusy, RetriesExhausted, Canceled }
    public static class UserConsentVerifier
    {
        class Completed : IAsyncOperation<UserConsentVerifierAvailability>
        {
            public UserConsentVerifierAvailability Result;
            public AsyncStatus Status { get { return AsyncStatus.Completed; } }
            public UserConsentVerifierAvailability GetResults() { return Result; }
        }
        /// <summary>
        /// Unlike Windows, which queries the device, this stub reads the availability from the
        /// USERCONSENT variable, returns an already completed operation, and throws
        /// ArgumentException for any unrecognized name.
        /// </summary>
        public static IAsyncOperation<UserConsentVerifierAvailability> CheckAvailabilityAsync()
        {
            string state = Environment.GetEnvironmentVariable("USERCONSENT") ?? "Available";
            if (!Enum.IsDefined(typeof(UserConsentVerifierAvailability), state)) throw new ArgumentException(state);
            return new Completed { Result = (UserConsentVerifierAvailability)Enum.Parse(typeof(UserConsentVerifierAvailability), state) };
        }
    }
}
