/*
 * Asks Windows for user consent verification and reports the outcome as console text and an exit
 * code. With the single argument "available" it only checks availability. With a single nonzero
 * window handle it gets the UserConsentVerifier factory through raw WinRT calls, asks it to verify
 * for that window, and polls the async operation until it ends. Exit codes are 0 for verified or
 * available, 2 for any other result, and 3 for bad arguments or any exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Windows.Foundation;
using Windows.Security.Credentials.UI;
class Hello
{
    /// <summary>
    /// The one method takes the first slot after the IInspectable members, so its position must
    /// match the native interface layout.
    /// </summary>
    [ComImport, Guid("39E050C3-4E74-441A-8DC0-B81104DF949C"), InterfaceType(ComInterfaceType.InterfaceIsIInspectable)]
    interface IVerifier
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int RequestVerificationForWindowAsync(IntPtr window, IntPtr message, ref Guid iid, [MarshalAs(UnmanagedType.Interface)] out object operation);
    }
    [DllImport("combase.dll")] static extern int RoInitialize(uint type);
    [DllImport("combase.dll", CharSet = CharSet.Unicode)] static extern int WindowsCreateString([MarshalAs(UnmanagedType.LPWStr)] string text, uint length, out IntPtr value);
    [DllImport("combase.dll")] static extern int WindowsDeleteString(IntPtr value);
    [DllImport("combase.dll")] static extern int RoGetActivationFactory(IntPtr name, ref Guid iid, [MarshalAs(UnmanagedType.Interface)] out object value);
    /// <summary>
    /// Polls every 30 ms for up to 90 seconds while the operation is Started. A timeout,
    /// cancellation or error throws, which Main's catch turns into exit code 3.
    /// </summary>
    static T Wait<T>(IAsyncOperation<T> op)
    {
        var deadline = DateTime.UtcNow.AddSeconds(90);
        while (op.Status == AsyncStatus.Started && DateTime.UtcNow < deadline) Thread.Sleep(30);
        if (op.Status != AsyncStatus.Completed) throw new Exception();
        return op.GetResults();
    }
    [STAThread]
    static int Main(string[] args)
    {
        try
        {
            RoInitialize(0);
            if (args.Length == 1 && args[0] == "available")
            {
                UserConsentVerifierAvailability availability = Wait(UserConsentVerifier.CheckAvailabilityAsync());
                Console.WriteLine(availability.ToString());
                return availability == UserConsentVerifierAvailability.Available ? 0 : 2;
            }
            if (args.Length != 1) return 3;
            long hwnd;
            // The handle must parse as a 64-bit integer and be nonzero.
            if (!long.TryParse(args[0], out hwnd) || hwnd == 0) return 3;
            const string className = "Windows.Security.Credentials.UI.UserConsentVerifier";
            var factoryIid = typeof(IVerifier).GUID;
            IntPtr name = IntPtr.Zero, message = IntPtr.Zero;
            try
            {
                // The length is in UTF-16 code units, which matches string.Length.
                Marshal.ThrowExceptionForHR(WindowsCreateString(className, (uint)className.Length, out name));
                object rawFactory;
                Marshal.ThrowExceptionForHR(RoGetActivationFactory(name, ref factoryIid, out rawFactory));
                var factory = (IVerifier)rawFactory;
                const string prompt = "AS Authenticator kasasını aç";
                Marshal.ThrowExceptionForHR(WindowsCreateString(prompt, (uint)prompt.Length, out message));
                object rawOp;
                // The projection computes the IID of this generic instance, so the returned object
                // can be cast below.
                var opIid = typeof(IAsyncOperation<UserConsentVerificationResult>).GUID;
                Marshal.ThrowExceptionForHR(factory.RequestVerificationForWindowAsync(new IntPtr(hwnd), message, ref opIid, out rawOp));
                UserConsentVerificationResult result = Wait((IAsyncOperation<UserConsentVerificationResult>)rawOp);
                Console.WriteLine(result.ToString());
                return result == UserConsentVerificationResult.Verified ? 0 : 2;
            }
            finally
            {
                // Both strings are released even when a later step throws; a zero value means the
                // string was never created.
                if (name != IntPtr.Zero) WindowsDeleteString(name);
                if (message != IntPtr.Zero) WindowsDeleteString(message);
            }
        }
        catch (Exception)
        {
            Console.WriteLine("Unavailable");
            return 3;
        }
    }
}
