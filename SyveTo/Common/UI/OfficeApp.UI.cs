/*
 * Declares what shared code needs from its host application: a synchronization context, shutdown
 * handling, balance and login display, and access to Excel selections and rows or Outlook
 * contacts.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Ookii.Dialogs.Wpf.Interop;
using System.Windows.Interop;

namespace SyveTo.Common.UI
{
	public interface IOfficeApp
    {
        SynchronizationContext Dispatcher { get; }
        void OnShutDown();
        void UpdateBalance(int new_balance);
        void ShowLoginState(bool saveLogin, EndPoints.BaseReq req, EndPoints.LoginResponse userInfo);

        bool IsExcel { get; }
        IntPtr ActiveWindowHandle { get; }
        bool IsOutlook { get; }
        IEnumerable<string> ExcelSelectedCells();
        /// <summary>
        /// Each row is returned as a list of strings.
        /// </summary>
        IEnumerable<List<string>> ExcelRows();
        IEnumerable<OutlookContact> OutlookContacts();
        void RaiseInvalidVersion();
    }
}
