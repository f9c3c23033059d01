/*
 * Sends a user feedback report through a native library. SendReport joins the email and problem
 * text, encodes the product name, email and that text as null-terminated UTF-8 byte arrays, and
 * pins each one so its address can go to the imported SendInfoReport with no dump file. The
 * outcome reaches the caller through the callback, and the pinned handles are freed in the finally
 * block whatever happens.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FeedBackReport
{
    public class ReportInfo
    {
        public string ReportProblem { get; set; }
        public string ReportEmail { get; set; }
    }

    public class InfoReportDll
    {
        [DllImport("InfoReport.dll", EntryPoint = "?SendInfoReport@@YAHPAD000@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public extern static Int32 SendInfoReport(IntPtr ProductName, IntPtr UserEmail, IntPtr Content, IntPtr MiniDumpFile);

        /// <summary>
        /// Returns 0 whenever nothing throws, whatever the native result, and -1 if the native call
        /// or the callback throws.
        /// </summary>
        public static Int32 SendReport(ReportInfo info, Action<bool, Exception> callback)
        {
            // A null email or problem joins as an empty string here.
            string str = "Email: " + info.ReportEmail + "\nProblem: " + info.ReportProblem;

            byte[] bproduct = Encoding.UTF8.GetBytes("iCareFone Cleaner" + "\0");
            // Pinning stops the garbage collector from moving the array while native code reads
            // its address.
            GCHandle handle = GCHandle.Alloc(bproduct, GCHandleType.Pinned);
            IntPtr intPtr = handle.AddrOfPinnedObject();

            byte[] bcontent = Encoding.UTF8.GetBytes(str + "\0");
            GCHandle handleContent = GCHandle.Alloc(bcontent, GCHandleType.Pinned);
            IntPtr intPtrContent = handleContent.AddrOfPinnedObject();

            byte[] biAMail = Encoding.UTF8.GetBytes(info.ReportEmail + "\0");
            GCHandle handleAMail = GCHandle.Alloc(biAMail, GCHandleType.Pinned);
            IntPtr intPtrAMail = handleAMail.AddrOfPinnedObject();

            bool returned = false;
            try
            {

                int result = SendInfoReport(intPtr, intPtrAMail, intPtrContent, IntPtr.Zero);
                returned = true;
                // A native result of zero means success; any other value means failure.
                if (result != 0)
                {
                    callback(false, null);
                }
                else
                {
                    callback(true, null);
                }
            }
            catch (Exception ex)
            {
                // Only the native call's exception reaches the callback.
                if (!returned)
                    try { callback(false, ex); } catch (Exception) { }
                return -1;
            }
            finally
            {
                if (handle.IsAllocated)
                    handle.Free();
                if (handleContent.IsAllocated)
                    handleContent.Free();
                if (handleAMail.IsAllocated)
                    handleAMail.Free();
            }

            return 0;
        }
    }
}
