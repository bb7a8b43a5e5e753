/*
 * A WPF window previews and sends variable SMS messages built from the active Excel sheet. Each
 * row below the header row becomes one message in which every "{header}" placeholder is replaced
 * by that row's value under that header, and the phone number comes from a chosen column. On load,
 * a worker thread reads either every row up to the sheet's last used cell or only the selected
 * rows; the first ten go to the list and every row's header-to-value map goes into Vars. On send,
 * headers are renamed to single letters, the rows and template are rewritten to match, and the
 * result is shown in a message overlay whose dismiss button runs queued actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Newtonsoft.Json.Linq;
using SyveTo.Common.UI;
using SyveTo.Common.UI.Panes.UI;
using SyveTo.EndPoints;
using Microsoft.Office.Interop.Excel;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DataGrid = System.Windows.Controls.DataGrid;
using Window = System.Windows.Window;
using Action = System.Action;

namespace SyveTo.Excel.Panes {
  /// <summary>
  /// Interaction logic for PreviewVarSMS.xaml
  /// </summary>
  public partial class PreviewVarSMS : Window, INotifyPropertyChanged {
    public PreviewVarSMS(string message, string numbersKey, int phoneNumbersColumn, bool All) {
      LangueFlag.Instance.BindToWindow(this, "معاينة الرسالة", "Preview Messages");

      this.message = message;
      this.numbersKey = numbersKey;
      // Excel's Cells indexer is one-based, so the column is shifted by one: a value of 0 reads
      // column 1.
      this.phoneNumbersColumn = phoneNumbersColumn + 1;
      // Bindings to Senders and SelectedSender resolve against the window itself, and their
      // setters raise PropertyChanged so the view refreshes.
      DataContext = this;

      InitializeComponent();
      // The list is bound before reading starts, so rows added later from the worker thread appear
      // as they arrive.
      lstView.ItemsSource = Items;
      // The sheet is read on a worker thread, so UI changes go through Exts.DispatchAction. A
      // failure to read the sheet is shown, and the wait overlay is always faded out.
      Loaded += (a, b) => new Thread(() => {

        Exts.Fade(gdWait, true, 0);
        try {
          if(All)
            ReadAllRows();
          else
            ReadSelectedRows();
        } catch {
        } finally {
          Exts.Fade(gdWait, false, 0);
        }
      }).Start();

      // Closing the window aborts a send request that is still pending.
      Closing += (a, b) => {
        if(runningSend != null)
          runningSend.Abort();
      };

    }

    private string message;


    public ObservableCollection<Item> Items = new ObservableCollection<Item>();
    public List<JObject> Vars = new List<JObject>();
    private int phoneNumbersColumn;
    private string numbersKey;
    /// <summary>
    /// Holds the pending SendVarSms call so Closing can abort it; it stays null until the first
    /// send.
    /// </summary>
    private Api.Result<SendVarSmsRes> runningSend;

    private void ReadAllRows() {
      try {

        dynamic sheet = Globals.ThisAddIn.Application.ActiveSheet;

        // The last used cell bounds the scan, so empty rows and columns inside that range are read
        // too.
        int numberOfRows = sheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
        int numberOfColumns = sheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Column;

        // Row 1 holds the headers, so reading starts at row 2 and stops at the last used row, with
        // 300000 as a hard cap.
        for(int x = 2; x <= 300000; x++) {
          if(x > numberOfRows) break;

          dynamic phonesCell = sheet.Cells[x, phoneNumbersColumn];

          string msg = message;
          JObject jobj = new JObject();
          // Each column's header forms a placeholder. For example, header "Name" with value "Ali"
          // turns "Hi {Name}" into "Hi Ali" and stores jobj["Name"] = "Ali". With duplicate
          // headers, the first column fills the placeholder and the last one wins in jobj.
          for(int i = 1; i <= numberOfColumns; i++) {
            try {
              dynamic messageHeaderCell = sheet.Cells[1, i];
              string messageHeader = (messageHeaderCell.Value ?? "").ToString();
              string placeholder = string.Format("{{{0}}}", messageHeader);
              dynamic valueCell = sheet.Cells[x, i];
              string value = (valueCell.Value ?? "").ToString();
              msg = msg.Replace(placeholder, value);
              jobj[messageHeader] = value;
            } catch {
              continue;
            }
          }
          // An unreadable phone cell leaves the number empty rather than dropping the row.
          string phone = "";
          try {
            phone = (phonesCell.Value ?? "").ToString();
          } catch {
          }
          // Every row goes into Vars and is sent, even though only the first ten are displayed.
          AddToView(phone, msg);
          Vars.Add(jobj);
        }
      } catch(Exception e) {
        ShowErrorMessage(e.ErrorMessage());
      }
    }

    private void ShowNote() {
      lblFirst10Shown.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Runs on the window's thread, so the count check and the add cannot interleave. Every row
    /// after the tenth only makes the "first 10 shown" note visible.
    /// </summary>
    private void AddToView(string number, string message) {
      Exts.DispatchAction(this, () => {
        if(Items.Count < 10)
          Items.Add(new Item(number, message));
        else
          ShowNote();
      });
    }

    private void ReadSelectedRows() {
      try {
        // If the selection is not a Range, sel is null and the loop below throws; the catch then
        // shows the error.
        Range sel = Globals.ThisAddIn.Application.Selection as Range;

        dynamic sheet = Globals.ThisAddIn.Application.ActiveSheet;

        int numberOfRows = sheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Row;
        int numberOfColumns = sheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Column;

        // A row is skipped only when it equals the row of the cell just before it, so a selection
        // spanning several columns of one row yields one message.
        int previousRow = -1;
        foreach(Range item in sel.Cells) {
          int x = item.Row;
          if(x == previousRow) continue;
          previousRow = x;
          // Row 1 holds the headers, not a recipient.
          if(x == 1) continue;
          // Cells past the last used row are empty, so the loop stops there.
          if(x > numberOfRows) break;
          JObject jobj = new JObject();
          dynamic phonesCell = sheet.Cells[x, phoneNumbersColumn];

          string msg = message;

          for(int i = 1; i <= numberOfColumns; i++) {
            try {
              dynamic messageHeaderCell = sheet.Cells[1, i];
              string messageHeader = (messageHeaderCell.Value ?? "").ToString();
              string placeholder = string.Format("{{{0}}}", messageHeader);
              dynamic valueCell = sheet.Cells[x, i];
              string value = (valueCell.Value ?? "").ToString();
              msg = msg.Replace(placeholder, value);
              jobj[messageHeader] = value;
            } catch {
              continue;
            }
          }
          string phone = "";
          try {
            phone = (phonesCell.Value ?? "").ToString();
          } catch {
          }
          AddToView(phone, msg);
          Vars.Add(jobj);
        }
      } catch(Exception e) {
        ShowErrorMessage(e.ErrorMessage());
      }
    }
    #region Send Messages

    private Sender _SelectedSender;

    public event PropertyChangedEventHandler PropertyChanged;

    private void btnCancel_Click(object sender, RoutedEventArgs e) {
      Close();
    }

    private ObservableCollection<Sender> _Senders = new ObservableCollection<Sender>();
    public ObservableCollection<Sender> Senders {
      set {
        _Senders = value;
        if(PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("Senders"));
      }
      get { return _Senders; }
    }

    public Sender SelectedSender {
      set {
        _SelectedSender = value;
        if(PropertyChanged != null)
          PropertyChanged(this, new PropertyChangedEventArgs("SelectedSender"));
      }
      get {
        return _SelectedSender;
      }
    }


    /// <summary>
    /// Used for success text as well as errors. It drops the wait overlay at once and fades in the
    /// message panel.
    /// </summary>
    private void ShowErrorMessage(string response) {
      Exts.DispatchAction(this, () => {
        gdWait.Visibility = Visibility.Hidden;
        gdWait.Opacity = 0;
        tbxMessage.Text = response;
        Exts.Fade(gdMessage, true, 0);
      });
    }
    private void btnSend_Click(object sender, RoutedEventArgs e) {
      try {
        // The union of keys from all rows, distinct and sorted, so each header gets one fixed
        // short key.
        var headers = Vars.Select(n => ((IDictionary<string, JToken>)n).Keys).SelectMany(x => x).Distinct().OrderBy(x => x);
        char[] letters =
          Enumerable.Range(0, 26).Select(x => (char)('a' + x))
          .Concat(Enumerable.Range(0, 26).Select(x => (char)('A' + x)))
          .ToArray();

        // The i-th sorted header gets the i-th letter: "Age", "Name", "Phone" become a, b, c. More
        // than 52 headers index past the array, and the catch below shows that exception.
        var shortKeys = headers.Select((v, i) =>
        letters[i].ToString());

        var mapper = headers.Zip(shortKeys, (a, b) => new KeyValuePair<string, string>(a, b)).ToDictionary(x => x.Key, x => x.Value);

        // Only the keys are renamed; each row's values pass through unchanged.
        var rows = Vars.Select(x => {
          JObject res = new JObject();
          foreach(var item in x) {
            res[mapper[item.Key]] = item.Value;
          }
          return (object)res;
        }).ToList();

        // Placeholders in the template are renamed the same way, so "Hi {Name}" becomes "Hi {b}".
        string template = this.message;
        foreach(var item in mapper) {
          template = template.Replace(string.Format("{{{0}}}", item.Key), string.Format("{{{0}}}", item.Value));
        }

        // Carriage returns are stripped so line breaks reach the server as "\n" alone. If
        // numbersKey is not among the headers, the lookup throws and the catch shows it.
        SendVarSmsReq req = new SendVarSmsReq() {
          user = OfficeAppInstance.LoginInfo?.user,
          pass = OfficeAppInstance.LoginInfo?.pass,
          data = rows,
          message = string.Intern(new string((template??"").Where(x => x != '\r').ToArray() ?? new char[0])),
          numbers_key = mapper[numbersKey],
          sender_name = SelectedSender?.text
        };

        var sTime = DateTime.UtcNow;
        // Registered for this request only; it shows the error and fades out the wait overlay.
        Action<Exception> onError = (Exception error) => {
          ShowErrorMessage(error != null ? error.ErrorMessage() : null);
          Exts.Fade(gdWait, false, 0);
        };
        Exts.Fade(gdWait, true, 0);
        using (OfficeAppInstance.AddErrorHandler(req, onError))
        (runningSend = OfficeAppInstance.Api.SendVarSms(req).OnDone((err, res, str) => {

          // A reply within one second waits a further full second, so a reply at 0.3 s is shown at
          // about 1.3 s.
          if((DateTime.UtcNow.Subtract(sTime).TotalSeconds) < 1)
            Thread.Sleep(1000);
          
          string message = "";
          // Code 999 means success. A text from SendVarSMSErrors overrides the default success
          // line.
          if(err == null && res.code == 999) {
            // TryGetValue writes into message, so a text mapped to 999 replaces the default
            // success line before the counts are appended.
            message = ErrorCodes.SendVarSMSErrors.TryGetValue(999, out message) ? message : (isAr ? "تم ارسال الرسالة بنجاح" : "Messages Sent successfully");
            message += "\r\n" + (isAr ? "عدد الرسائل المرسلة: " : "Sent Messages Count :") + res.messages_count;
            message += "\r\n" + (isAr ? "التكلفة الاجمالية: " : "Total Cost :") + res.cost;
            message += "\r\n" + (isAr ? "الرصيد المتبقي: " : "Remaining Balance :") + res.remained_balance;
            // Dismissing the success message closes the window.
            MessageDismissActions.Enqueue(() => Close());
          } else {
            // A transport error's own text comes first. Otherwise a mapped text for the code is
            // used, and failing that a generic line plus the server's msg.
            if(err != null)
              message = err.ErrorMessage();
            else
              message = ErrorCodes.SendVarSMSErrors.TryGetValue(res.code, out message) ? message : Exts.AppendLine(isAr ? "حدث خطأ اثناء محاولة ارسالة الرسالة" : "An Error occurred while trying to send the message", res.msg);
          }

          Exts.DispatchAction(this, () => {
            gdWait.Visibility = Visibility.Hidden;
            gdWait.Opacity = 0;
            ShowErrorMessage(message);
          });
        })).Start();
      } catch(Exception ex) {
        ShowErrorMessage(ex.ErrorMessage());
      }

    }

    bool isAr {
      get => LangueFlag.Instance.IsArabic;
    }

    private Queue<Action> MessageDismissActions = new Queue<Action>();

    private void btnDismissMessage_Click(object sender, RoutedEventArgs e) {
      // Each dismiss runs at most one queued action. With an empty queue, Dequeue throws and the
      // catch lets the panel simply hide.
      try { MessageDismissActions.Dequeue()?.Invoke(); } catch{};
      Exts.Fade(gdMessage, false, 0);
    }
    #endregion

    /// <summary>
    /// Reloads the senders as SendVarSMS does, keeping the chosen one when its text is still there.
    /// </summary>
    private void btnRefreshSenders_Click(object sender, RoutedEventArgs e) {
      var li = OfficeAppInstance.LoginInfo;
      var req = new BaseReq() { pass = li.pass, user = li.user };
      var btn_snd = sender as System.Windows.Controls.Button;
      // The button stays disabled until the reply or the error handler re-enables it.
      if(btn_snd != null) btn_snd.IsEnabled = false;
      Action<Exception> error = (error_) => {
        ShowErrorMessage(error_.ErrorMessage());
        Exts.DispatchAction(this, () => { if(btn_snd != null) btn_snd.IsEnabled = true; });
      };
      using (OfficeAppInstance.AddErrorHandler(req, error))
        OfficeAppInstance.Api.GetUserSender(req).OnDone((err, res, text) => {
          if(err == null && res.code == 999) {
            var old = SelectedSender;
            Senders = new ObservableCollection<Sender>(res.senders);
            // The new list holds new Sender objects, so the old choice is found again by its text;
            // if none matches, the selection becomes null.
            SelectedSender = old == null ? null : res.senders.FirstOrDefault(x => x.text == old.text);
          }
          Exts.DispatchAction(this, () => { if(btn_snd != null) btn_snd.IsEnabled = true; });
        }).Start();
    }

    /// <summary>
    /// One row of the preview list: the phone number and its filled-in message.
    /// </summary>
    public class Item {
      public Item(string num, string msg) {
        Number = num;
        Text = msg;
      }
      public string Number { get; set; }
      public string Text { get; set; }
    }
  }
}
