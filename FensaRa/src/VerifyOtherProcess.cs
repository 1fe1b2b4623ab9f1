/*
 * Checks running processes against a list of name fragments and, while any of them matches, asks
 * the user in a Yes/No message box whether to close it. Matching is a case-insensitive substring
 * test on process names, so a fragment also matches longer names that contain it. Closing first
 * asks the process to close its main window, then kills it if it has not exited after half a
 * second. verifyOtherProcess rescans after each closing attempt and returns only when nothing
 * matches or the user answers No.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices;

namespace FensaRa
{
    public static class VerifyOtherProcess
    {
        // Returns the index of a list element that is a substring of the name of a
        // running process (0 takes precedence).  Or if no such element exists, return -1.
        private static int IsProcessOpen(List<string> processNames)
        {
            // ret is overwritten by every process that matches some element. When element 0 never
            // matches, the result is the index matched by the last matching process in enumeration
            // order, not the lowest index.
            int ret = -1;
            foreach (var process in Process.GetProcesses())
            {
                for (int i = 0; i < processNames.Count; i++)
                {
                    if (process.ProcessName.ToLower().Contains(processNames[i].ToLower()))
                    {
                        ret = i;
                        break;
                    }
                }
                if (ret == 0)
                    break;
            }
            return ret;
        }

        private static bool CloseProcess(string processName)
        {
            // Starts as true, so a fragment with no matching process counts as closed.
            bool deleted = true;
            // Only the first process whose name contains the fragment is handled here; other
            // processes with matching names are left for the caller's next scan.
            Process process = Process.GetProcesses().FirstOrDefault(x => x.ProcessName.ToLower().Contains(processName.ToLower()));
            if (process != null)
            {
                try
                {
                    process.CloseMainWindow();  // Could be 2 executes if previos didn't close.
                    Thread.Sleep(500);          // So give it some time. Main one should close. If close
                    if (!process.HasExited)     // main was called and process didn't exit, call kill.
                        process.Kill();         // NOTE: main is non-blocking

                    Thread.Sleep(500);          // For safety.

                    process.Refresh();
                    deleted = true;
                }
                catch (Exception ex) //Win32Exception  InvalidOperationException
                {
                    deleted = false;
                    Console.Out.Write("Kill Process exception: '{0}'\n", ex.Message);
                }
                if (deleted)
                {
                    Console.Out.Write("Process '{0}' closed\n", processName);
                }
                else
                {
                    Console.Out.Write("ERROR: Process '{0}' not closed\n", processName);
                }
            }
            return deleted;
        }




        // Return false -> user canceled
        // Return true  -> user did not cancel.
        public static bool verifyOtherProcess(List<string> process_names, string errorMessage = "", string errorTitle = "")
        {
            bool ret = true;

            int index = IsProcessOpen(process_names);
            while (index >= 0)
            {
                string message;
                // A custom errorMessage is used as a composite format string whose {0} receives
                // the matched fragment.
                if (errorMessage == "")
                    message = string.Format("{0} is running, and it may interfere with this application. Do you want to close it?", process_names[index]);
                else
                    message = string.Format(errorMessage, process_names[index]);
                if (errorTitle == "")
                    errorTitle = "Other process running";
                if (MessageBox.Show(message, errorTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    ret = false;
                    break;
                }
                // When element 0 matched, it must close, or an exception ends the check. After a 4
                // s wait the next element is closed as well: with two fragments, a match on index
                // 0 closes fragment 0 and then fragment 1.
                if (index == 0)
                {
                    // Abort this instance to avoid that two instances (iperview 4/iperview plus) displaying warnings
                    if (!CloseProcess(process_names[index]))
                    {
                        throw new Exception("CloseProcess Failed");
                    }
                    Thread.Sleep(4000);
                    index++;
                }
                // The result of this close is not checked; if the process is still running, the
                // rescan below finds it again and the user is asked once more.
                if (index < process_names.Count)
                    CloseProcess(process_names[index]);
                index = IsProcessOpen(process_names);
            }
            return ret;
        }

    }
}
