/*
 * Wraps exports of StLibC.dll that query Message Queuing: listing private and outbound queues on a
 * named machine, counting messages in a queue on the local machine and counting messages in the
 * local transactional dead-letter queue. Each native call returns an int status where zero means
 * success, and the public methods turn that into a bool. GetPrivateQueues, GetOutboundQueues and
 * InterrogateDeadXACT catch exceptions and return false, while GetMessageCount lets them
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Runtime.InteropServices;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Framework.WinApi
{
    public class MQMgmt
    {
        private class _Internal
        {
            /// <summary>
            /// return private queues
            /// </summary>
            /// <param name="wszComputerName">Machine name</param>
            /// <param name="PrivateQueue">array of queue names</param>
            [DllImport("StLibC.dll", CallingConvention = CallingConvention.StdCall)]
            public extern static int GetPrivateQueues(
                [MarshalAs(UnmanagedType.LPWStr)] string wszComputerName,
                [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] PrivateQueue);

            [DllImport("StLibC.dll", CallingConvention = CallingConvention.StdCall)]
            public extern static int GetQueuedMessageCount(
                [MarshalAs(UnmanagedType.LPWStr)] string ComputerName,
                [MarshalAs(UnmanagedType.BStr)] string QueueName,
                out int dwMessageCount, bool bFriendlyName);
            [DllImport("StLibC.dll", CallingConvention = CallingConvention.StdCall)]
            public extern static int GetOutboundQueues(
                [MarshalAs(UnmanagedType.LPWStr)] string wszComputerName,
                [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)] out string[] OutboundQueues);

            [DllImport("StLibC.dll", CallingConvention = CallingConvention.StdCall)]
            public extern static int InterrogateDeadXACT(
                [MarshalAs(UnmanagedType.LPWStr)] string wszComputerName,
                out int Count);

            public const uint ERROR_INSUFFICIENT_BUFFER = 122;

        }

        /// <summary>
        /// This function returns private queues
        /// </summary>
        /// <param name="Clustername">Name of the physical node where the queues are hosted</param>
        /// <param name="PvtQueue">List that receives all private queues</param>
        public static bool GetPrivateQueues(string Clustername, ref List<string> PvtQueue)
        {
            try
            {
                // A caller-supplied list is required; results are appended, so entries already in
                // it are kept.
                if (PvtQueue == null)
                    return false;

                string[] _PvtQueue = null;
                int retval = _Internal.GetPrivateQueues(Clustername, out _PvtQueue);

                // On failure the list is left untouched. An empty array still returns true and
                // adds nothing, unlike GetOutboundQueues.
                if (0 != retval || null == _PvtQueue)
                {
                    return false;
                }

                PvtQueue.AddRange(_PvtQueue);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }


        /// <summary>
        /// Always queries Environment.MachineName, so Clustername-style remote lookups are not
        /// possible here, and without a try block native load failures reach the caller.
        /// </summary>
        public  static bool GetMessageCount(string QueueName, out int MessageCount, bool bFriendlyName)
        {
            MessageCount = 0;
            if (0 == _Internal.GetQueuedMessageCount(Environment.MachineName, QueueName, out MessageCount, bFriendlyName))
                return true;
            return false;
        }

        public static bool GetOutboundQueues(string Clustername, ref List<string> OutboundQueue)
        {
            try
            {
                if (OutboundQueue == null)
                    return false;

                string[] _OutboundQueue = null;
                int retval = _Internal.GetOutboundQueues(Clustername, out _OutboundQueue);

                // Here an empty array counts as failure, so true means at least one queue name
                // came back.
                if (0 != retval || null == _OutboundQueue || _OutboundQueue.Length == 0)
                {
                    return false;
                }

                foreach (var q in _OutboundQueue)
                {
                    // CompareTo is culture-sensitive and case-sensitive: for {"Inbound", "q1"}
                    // only "q1" is added, but "inbound" would be kept.
                    if (q.CompareTo("Inbound") != 0)
                        OutboundQueue.Add(q);
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static bool InterrogateDeadXACT(out int MessageCount)
        {
            MessageCount = 0;
            try
            {
                int m_MessageCount = 0;
                
                 // Direct format name for the local machine's transactional dead-letter system
                 // queue.
                 int retval = _Internal.InterrogateDeadXACT(@"DIRECT=os:.\system$;deadxact", out m_MessageCount);
                if(0 != retval)
                    return false;
                // Assigned only after a zero status, so any failure leaves MessageCount at 0.
                MessageCount = m_MessageCount;
                return true;
            }
            catch (Exception ex)
            {
                // Unlike the other wrappers, the exception is written to standard error before
                // false is returned.
                Console.Error.WriteLine(ex);
            }
            return false;

        }

    }
}
