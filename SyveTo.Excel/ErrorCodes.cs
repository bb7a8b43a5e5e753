/*
 * Maps numeric result codes from an SMS send request to user-facing messages, in English or Arabic
 * depending on the shared language flag. The dictionary is built lazily on first read, with the
 * language checked once at that moment. Whenever the language flag raises its update event, the
 * cached dictionary is dropped so that the next read rebuilds it in the new language.
 */
using System.Collections.Generic;
using SyveTo.Common.UI.Panes.UI;

namespace SyveTo.Excel
{
    internal static class ErrorCodes
    {
        /// <summary>
        /// Read only while the dictionary is being built, so a language change takes effect only
        /// through the cache reset below.
        /// </summary>
        private static bool isAr => LangueFlag.Instance.IsArabic;

        /// <summary>
        /// Null until first read and after every language change; the getter fills it on demand.
        /// </summary>
        private static Dictionary<int, string> _SendVarSMSErrors;

        /// <summary>
        /// The static constructor runs before the first read, so the subscription exists before any
        /// cached dictionary can go stale.
        /// </summary>
        static ErrorCodes()
        {
            LangueFlag.Instance.OnUpdate += v =>
            {
                _SendVarSMSErrors = null;
            };
        }
        public static Dictionary<int, string> SendVarSMSErrors
        {

            get
            {

                // The ?? builds and stores the dictionary only when the cache is empty; later
                // reads return the same instance until the next language update.
                return _SendVarSMSErrors ?? (_SendVarSMSErrors = new Dictionary<int, string>
                {
                    [-100] = !isAr ? "missing parameters":"الرجاء مراجعة المدخلات والتأكد منها",

                    [-120] = !isAr ? "no data found in your request":"لايوجد محتوى في رسالتك",

                    [-111] = !isAr ? "account not activated":"الحساب غير مفعل",

                    [-112] = !isAr ? "blocked user":"المستخدم محظور",

                    [-115] = !isAr ? "invalid sender":"اسم المرسل غير صالح",

                    [-110] = !isAr ? "invalid user name or password":"الرجاء التأكد من اسم المستخدم و كلمة المرور",

                    [-116] = !isAr ? "invalid sender":"اسم المرسل غير صالح",

                    [-114] = !isAr? "site sending case is stopped":"خدمة الارسال متوقفة من الموقع",

                    [-120] = !isAr ? "no numbers found to send":"لايوجد أرقام لارسال الرسالة اليها",

                    [-124] = !isAr ? "you have no enough credit to send that message":"لايوجد رصيد كافي لارسال الرسالة",

                    [999] = !isAr ? "send success":"تم ارسال الرسائل بنجاح",

                    [-118] = !isAr ?"no numbers found":"لا يوجد أرقام .. الرجاء مراجعة عمود الأرقام"
                });
            }
        }
    }
}
