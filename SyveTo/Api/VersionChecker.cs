/*
 * Starts a background check of the app version against the API and logs unhandled exceptions to a
 * text file. SetupErrors starts the check first, then hooks AppDomain's UnhandledException event,
 * whose handler passes the exception object to DumpError. The check thread sends one request and
 * waits on flags that the OnDone callback sets. It then shows an update or inactive-version
 * message, or just ends. The callback and the waiting loop share these flags and result values
 * through captured locals.
 */
using System;
using System.Threading;
using SyveTo.Common.UI;

namespace SyveTo.Api
{
    public static class VersionChecker
    {
        /// <summary>
        /// Call once at startup: each call starts another check thread and adds the handler again,
        /// so a second call would log each crash twice.
        /// </summary>
        public static void SetupErrors()
        {
            SetupVersionCheck();
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }
        /// <summary>
        /// Compared with the server's final_version_number after both are trimmed, and sent with
        /// each request, so it must be set before SetupVersionCheck starts.
        /// </summary>
        public static string CurrentVersion = "1";
        public static void SetupVersionCheck()
        {
            // The thread is a background thread, so a pending retry does not keep the process
            // alive after the UI closes.
            new Thread(() =>
            {
                while (true)
                {
                    bool hasUpdate = false;
                    bool isActiveVersion = true;
                    string activeURL = null;
                    try
                    {
                        bool resultFound = false, failed = false;
                        Thread target = null;
                        // The callback records its thread first. The waits below block until it
                        // has run and a result is set, or the request has failed.
                        OfficeAppInstance.Api.AppVersion(4, CurrentVersion).OnDone((Exception er, SyveTo.EndPoints.AppVersionResponse res, string text) =>
                        {
                            target = Thread.CurrentThread;

                            if (er != null)
                            {
                                failed = true;
                            }
                            else
                            {
                                // Only the exact status "0" marks the version inactive; any other
                                // value, including null, counts as active.
                                isActiveVersion = res.status != "0";
                                // Any difference after trimming counts as an update, not only a
                                // higher number: server " 2 " against "1" gives true, and " 1 "
                                // against "1" gives false. A null final_version_number also gives
                                // true; the URL check below can still cancel it.
                                hasUpdate = res.final_version_number?.Trim() != CurrentVersion?.Trim();
                                activeURL = res.final_version_url;
                                resultFound = true;
                            }
                        }).Start();

                        while (target == null) Thread.Sleep(100);
                        while (!resultFound && !failed) Thread.Sleep(100);
                        if (resultFound)
                        {
                            if (!isActiveVersion)
                            {
                                OfficeAppInstance.Instance.RaiseInvalidVersion();
                            }
                            if (hasUpdate)
                            {
                                // An update is offered only with a URL that parses as an absolute
                                // Uri, since new Uri(string) throws on null-free relative or
                                // malformed text.
                                if (activeURL == null) hasUpdate = false; else
                                {
                                    try
                                    {
                                        new Uri(activeURL);
                                    }
                                    catch
                                    {
                                        hasUpdate = false;
                                    }
                                }
                            }

                            // Inactive with an update shows ShowNeedUpdate(url, true), active with
                            // an update shows ShowNeedUpdate(url, false), and inactive without a
                            // usable URL shows the no-active-version message. RaiseInvalidVersion
                            // has already run for either inactive case.
                            if (!isActiveVersion || hasUpdate)
                            {
                                if (hasUpdate)
                                    OfficeAppInstance.ShowNeedUpdate(activeURL, !isActiveVersion);
                                else
                                    OfficeAppInstance.ShowErrorMessageNoActiveVersion();
                                break;
                            }
                            // A completed check ends the loop. After a failed request or an
                            // exception the whole request is sent again.
                            break;
                        }
                        // A failed request is sent again a minute later, so a check that fails
                        // at once does not spin.
                        Thread.Sleep(60000);
                    }
                    catch
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Takes object because ExceptionObject need not be an Exception. Appends a timestamp
        /// header and the text to "ObriTiaOffice\Erros.txt" under ApplicationData. This method
        /// never throws.
        /// </summary>
        public static void DumpError(object ex)
        {
            try
            {
                var fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ObriTiaOffice", "Erros.txt");
                var folder = System.IO.Path.GetDirectoryName(fileName);
                try
                {
                    // Creating a folder that already exists does nothing. If creation fails, the
                    // append below throws and the outer catch swallows it.
                    System.IO.Directory.CreateDirectory(folder);
                }
                catch
                {
                }

                System.IO.File.AppendAllText(fileName, $"======={DateTime.Now}==========\r\n{ex}\r\n\r\n");
            }
            catch
            {
            }

        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            DumpError(e.ExceptionObject);
        }
    }
}
