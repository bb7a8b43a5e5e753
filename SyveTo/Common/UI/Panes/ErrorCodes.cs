/*
 * Supplies, for each server operation, a table mapping the API's integer result codes to
 * user-facing messages in English or Arabic. Each public property builds its dictionary on first
 * access, using the language flag at that moment, and caches it in a static field. The static
 * constructor subscribes to the language flag's update event and clears every cache, so the next
 * access rebuilds the table in the new language. The same code means different things in different
 * tables, so callers must pick the table for the operation they called.
 */
using System.Collections.Generic;
using System.Linq;
using SyveTo.Common.UI.Panes.UI;

namespace SyveTo.Common.UI.Panes
{
    public static class ErrorCodes
    {
        /// <summary>
        /// Read once per table build, not per lookup, so texts stay in the language that was
        /// current when the table was created.
        /// </summary>
        static bool isAr { get { return SyveTo.Common.UI.Panes.UI.LangueFlag.Instance.IsArabic; } }

        /// <summary>
        /// Runs once, before the first access to any member, so the language subscription exists
        /// before any table is cached.
        /// </summary>
        static ErrorCodes()
        {
            // The event argument is ignored and any update clears every cache. A dictionary a
            // caller obtained earlier is not changed and keeps its old texts, so callers should
            // read the property again rather than keep the reference.
            LangueFlag.Instance.OnUpdate += v =>
            {
                // Each assignment only drops a reference; nothing is rebuilt until the matching
                // property is read again.
                _ActivateAccountErrorCodes = null;
                _ArchiveErrorCodes = null;
                _DeleteContactsErrorCodes = null;
                _ExportToGroupErrorCodes = null;
                _GroupContact = null;
                _LoginErrorCodes = null;
                _NewContactsErrorCodes = null;
                _UserSenderErrorCodes = null;
                _NewGroupErrorCodes = null;
                _NewSender = null;
                _ExportAsExcel = null;
                _RegisterErrorCodes = null;
                _ResetPasswordErrorCodes = null;
                _SendSMSErrorCodes = null;
                _UserContact = null;
                _UserContactsErrorCodes = null;
                _UserGroupsErrorCodes = null;
            };
        }

        /// <summary>
        /// Cache for NewSender; null means the table is rebuilt on the next read.
        /// </summary>
        static Dictionary<int, string> _NewSender;

        /// <summary>
        /// Code -114 here means an invalid sender name, while in ExportAsExcel it is an invalid
        /// group id and in SendSMSErrorCodes a stopped sending service.
        /// </summary>
        public static Dictionary<int, string> NewSender
        {
            get
            {
                // Check-then-assign without a lock: two threads arriving together may each build a
                // table and the last assignment wins, but both tables hold the same entries.
                if (_NewSender == null)
                {
                    // A collection initializer calls Add, so listing the same code twice throws
                    // ArgumentException when the table is first built, not at compile time.
                    _NewSender = new Dictionary<int, string>
                    {
                        { -114 , !isAr?"invalid sender name":"اسم المستخدم غير صالح , يجب ان يتكون من حروف وارقام ويتكون من 2 الى 11 حرف"},
                        { -113 , !isAr?"sender already added":"اسم الرسل مستخدم مسبقا" },
                        { -110 , !isAr?"wrong user name or password":"الرجاء التأكد من اسم المستخدم و كلمة المرور" },
                        { -100 , !isAr?"missing parameters":"الرجاء مراجعة المدخلات والتأكد منها" }
                    };
                }
                // The same instance is returned until the language changes, so any change a caller
                // makes to it is seen by every later caller.
                return _NewSender;
            }
        }

        static Dictionary<int, string> _ExportAsExcel;

        /// <summary>
        /// Holds only failure codes; with no 999 entry, a success code is not found here.
        /// </summary>
        public static Dictionary<int, string> ExportAsExcel
        {
            get
            {
                if (_ExportAsExcel == null)
                {
                    _ExportAsExcel = new Dictionary<int, string>
                    {
                        { -114 , !isAr?"invalid group id":"رقم المجموعة المطلوبة غير صحيح" },
                        { -110 , !isAr?"wrong user name or password":"الرجاء التأكد من اسم المستخدم و كلمة المرور"},
                        { -100 , !isAr?"missing parameters":"الرجاء مراجعة المدخلات والتأكد منها" }
                    };
                }
                return _ExportAsExcel;
            }
        }

        static Dictionary<int, string> _SendSMSErrorCodes;

        /// <summary>
        /// Besides failures, this table maps 999 to a success message, so a hit in it does not by
        /// itself mean an error.
        /// </summary>
        public static Dictionary<int, string> SendSMSErrorCodes
        {
            get
            {
                if (_SendSMSErrorCodes == null)
                {
                    // Built by indexer assignment, unlike the other tables, so assigning a code
                    // that is already present overwrites its text instead of throwing.
                    _SendSMSErrorCodes = new Dictionary<int, string>();
                    _SendSMSErrorCodes[-100] = !isAr ? "missing parameters" : "الرجاء مراجعة المدخلات والتأكد منها";
                    _SendSMSErrorCodes[-120] = !isAr ? "no numbers found" : "لايوجد ارقام للارسال اليها";
                    _SendSMSErrorCodes[-111] = !isAr ? "account not activated" : "الحساب غير مفعل";
                    _SendSMSErrorCodes[-112] = !isAr ? "blocked user" : "المستخدم محظور";
                    _SendSMSErrorCodes[-115] = !isAr ? "invalid sender" : "اسم المرسل غير صالح";
                    _SendSMSErrorCodes[-110] = !isAr ? "invalid user name or password" : "الرجاء التأكد من اسم المستخدم و كلمة المرور";
                    // -115 and -116 map to the same invalid-sender text.
                    _SendSMSErrorCodes[-116] = !isAr ? "invalid sender" : "اسم المرسل غير صالح";
                    _SendSMSErrorCodes[-114] = !isAr ? "site sending case is stopped" : "خدمة الارسال متوقفة من الموقع";
                    _SendSMSErrorCodes[-124] = !isAr ? "you have no enough credit to send that message" : "لايوجد رصيد كافي لارسال الرسالة";
                    _SendSMSErrorCodes[999] = !isAr ? "send success" : "تم ارسال الرسائل بنجاح";
                    // -118 and -120 both report that no numbers were found.
                    _SendSMSErrorCodes[-118] = !isAr ? "no numbers found" : "لا يوجد أرقام .. الرجاء مراجعة عمود الأرقام";
                    _SendSMSErrorCodes[-126] = !isAr ? "can not send right now (may be you are sending from other source)" : "لا يمكن ارسال الرسالة حاليا .. ربما انت رسل من مكان مختلف";
                }
                // Twelve entries: eleven failure codes plus 999.
                return _SendSMSErrorCodes;
            }
        }

        static Dictionary<int, string> _UserSenderErrorCodes;

        /// <summary>
        /// Reading the indexer with a code not listed, such as 999 here, throws
        /// KeyNotFoundException; TryGetValue or ContainsKey avoids that.
        /// </summary>
        public static Dictionary<int, string> UserSenderErrorCodes
        {
            get
            {
                if (_UserSenderErrorCodes == null)
                {
                    _UserSenderErrorCodes = new Dictionary<int, string>()
                    { 
                        { -117 , !isAr?"No Sender for This User":"لا يوجد اسماء مرسلين لهذا المستخدم" },
                        { -110 , !isAr?"User name and password Wrong":"الرجاء التأكد من اسم المستخدم و كلمة المرور"},
                        { -100 , !isAr?"Missing parameters":"الرجاء مراجعة المدخلات والتأكد منها" }
                    };
                }
                return _UserSenderErrorCodes;
            }
        }

        static Dictionary<int, string> _UserContactsErrorCodes;

        /// <summary>
        /// -111 means an invalid page and -112 no contacts, as in UserContact; GroupContact shifts
        /// these by one, with -112 as the invalid page and -113 as no contacts.
        /// </summary>
        public static Dictionary<int, string> UserContactsErrorCodes
        {
            get
            {
                if (_UserContactsErrorCodes == null)
                {
                    _UserContactsErrorCodes = new Dictionary<int, string>()
                    {
                        { -100 , !isAr?"missing parameters" : "الرجاء مراجعة المدخلات والتأكد منها"},
                        { -110 , !isAr?"invalid user name or password" : "الرجاء التأكد من اسم المستخدم و كلمة المرور"},
	                    { -111 , !isAr?"invalid page" : "الصفحة المطلوبة غير صالحة"},
	                    { -112 , !isAr?"no contacts" : "لا يوجد جهات اتصال"}
                    };
                }
                return _UserContactsErrorCodes;
            }
        }

        static Dictionary<int, string> _UserGroupsErrorCodes;

        /// <summary>
        /// -117 here reports that the user has no groups, while in UserSenderErrorCodes the same
        /// code reports no senders.
        /// </summary>
        public static Dictionary<int, string> UserGroupsErrorCodes
        {
            get
            {
                if (_UserGroupsErrorCodes == null)
                {
                    _UserGroupsErrorCodes = new Dictionary<int, string>()
                    {
                        {-100 , !isAr?"Missing parameters" : "الرجاء مراجعة المدخلات والتأكد منها"},
                        {-110, !isAr?"User name and password Wrong" : "الرجاء التأكد من اسم المستخدم و كلمة المرور" },
                        {-117, !isAr?"no Group for this User" : "لا يوجد مجموعات" }
                    };
                }
                return _UserGroupsErrorCodes;
            }
        }
        static Dictionary<int, string> _ArchiveErrorCodes;

        /// <summary>
        /// Only the two codes found in most tables, -100 for missing parameters and -110 for bad
        /// credentials; any other code returned by an archive call is absent.
        /// </summary>
        public static Dictionary<int, string> ArchiveErrorCodes
        {
            get
            {
                if (_ArchiveErrorCodes == null)
                {
                    _ArchiveErrorCodes = new Dictionary<int, string> 
                    {
                        { -100 , !isAr?"Missing parameters":"الرجاء مراجعة المدخلات والتأكد منها" },
                        { -110 , !isAr?"User name and password Wrong":"الرجاء التأكد من اسم المستخدم و كلمة المرور"}
                    };
                }
                return _ArchiveErrorCodes;
            }
        }


        static Dictionary<int, string> _RegisterErrorCodes;

        /// <summary>
        /// -110 here means the username is already taken, not wrong credentials as in most tables;
        /// 999 is the success entry.
        /// </summary>
        public static Dictionary<int, string> RegisterErrorCodes
        {
            get
            {
                if (_RegisterErrorCodes == null)
                {
                    // A register call returning -121 resolves to the minimum password length
                    // message, and one returning 999 to the success text.
                    _RegisterErrorCodes = new Dictionary<int, string>
                    {
                        { -100 , !isAr?"Missing parameters":"الرجاء مراجعة المدخلات والتأكد منها" },
                        {-110, !isAr?"username already taken!" : "اسم المستخدم موجود مسبقاً"},
                        {-111 , !isAr?"an account with that mobile already found":"يوجد حساب مسجل سبقاً لهذا الجوال"},
                        {-112 , !isAr?"an account with that email already found":"يوجد حساب مسجل سبقاً لهذا البريد الإلكتروني"},
                        {-120 , !isAr?"invalid username (must contains english characters and numbers)":"اسم المستخدم يجب أن يتكون من حروف انجليزية وأرقام فقط"},
                        {-121 , !isAr?"pass length must be 6 chars at least":"كلمة المرور يجب أن تكون 6 حروف على الأقل"} ,
                        {-122 , !isAr?"invalid email address":"الايميل المدخل خاطئ, يرجي التأكد منه"} ,
                        {-123 , !isAr?"mobile country code not supported":"المقدمة الدولية للرقم المدخل غير مدعومة"} ,
                        {999 , !isAr?"registered successfully":"تم التسجيل بنجاح"}
                    };
                }
                return _RegisterErrorCodes;
            }
        }

        static Dictionary<int, string> _LoginErrorCodes;

        /// <summary>
        /// -111 and -112 tell an account that is not activated apart from a blocked one; 999 is the
        /// success entry.
        /// </summary>
        public static Dictionary<int, string> LoginErrorCodes
        {
            get
            {
                if (_LoginErrorCodes == null)
                {
                    _LoginErrorCodes = new Dictionary<int, string> 
                    {
                        { -100 , !isAr?"missing parameters": "الرجاء مراجعة المدخلات والتأكد منها"},
                        { -110 , !isAr?"wrong user name or password": "الرجاء التأكد من اسم المستخدم و كلمة المرور"},
                        { -111 , !isAr?"account not activated": "الحساب غير مفعل" },
                        { -112 , !isAr?"account is blocked": "الحساب محظور" },
                        { 999 , !isAr?"login succeed" : "تم التسجيل بنجاح"}
                    };
                }
                return _LoginErrorCodes;
            }
        }

        static Dictionary<int, string> _NewGroupErrorCodes;

        /// <summary>
        /// -113 means an empty group name and -116 an invalid parent group; the order of entries in
        /// the initializer has no effect on lookups.
        /// </summary>
        public static Dictionary<int, string> NewGroupErrorCodes
        {
            get
            {
                if (_NewGroupErrorCodes == null)
                {
                    _NewGroupErrorCodes = new Dictionary<int, string>
                    {
                        { -116 , !isAr?"parent id is not valid":"المجموعة المحددة كمجموعة رئيسية غير صالحة للاستخدام" },
                        { -114 , !isAr?"group already added":"المجموعة موجودة مسبقا" },
                        { -113 , !isAr?"group name  is empty" : "اسم المجموعة يجب ان لايكون فارغا"},
                        { -110 , !isAr?"wrong user name or password":"الرجاء التأكد من اسم المستخدم و كلمة المرور" },
                        { -100 , !isAr?"missing parameters":"الرجاء مراجعة المدخلات والتأكد منها" }
                    };
                }
                return _NewGroupErrorCodes;
            }
        }

        static Dictionary<int, string> _DeleteContactsErrorCodes;

        /// <summary>
        /// Uses the same codes as LoginErrorCodes: -100, -110, -111, -112 and 999.
        /// </summary>
        public static Dictionary<int, string> DeleteContactsErrorCodes
        {
            get
            {
                if (_DeleteContactsErrorCodes == null)
                {
                    _DeleteContactsErrorCodes = new Dictionary<int, string> 
                    {
                        { -100 , !isAr?"missing parameters" : "الرجاء مراجعة المدخلات والتأكد منها"},
                        { -110 , !isAr?"wrong user name or password" : "الرجاء التأكد من اسم المستخدم و كلمة المرور"},
                        { -111 , !isAr?"account not activated" : "الحساب غير مفعل"},
                        { -112 , !isAr?"account is blocked" : "الحساب محظور"},
                        { 999 , !isAr?"login succeed" : "تم التسجيل بنجاح"}
                    };
                }
                return _DeleteContactsErrorCodes;
            }
        }

        static Dictionary<int, string> _ExportToGroupErrorCodes;

        /// <summary>
        /// Built empty, so every lookup misses: the indexer throws KeyNotFoundException and
        /// TryGetValue returns false for any code.
        /// </summary>
        public static Dictionary<int, string> ExportToGroupErrorCodes
        {
            get
            {
                if (_ExportToGroupErrorCodes == null)
                {
                    _ExportToGroupErrorCodes = new Dictionary<int, string>();
                }
                return _ExportToGroupErrorCodes;
            }
        }

        static Dictionary<int, string> _NewContactsErrorCodes;

        /// <summary>
        /// -111 reports a wrong mobile number and -112 a contact that was already added; no success
        /// code is listed.
        /// </summary>
        public static Dictionary<int, string> NewContactsErrorCodes
        {
            get
            {
                if (_NewContactsErrorCodes == null)
                {
                    _NewContactsErrorCodes = new Dictionary<int, string>
                    {{ -112 , !isAr?"already added" : "جهة الاتصال موجودة مسبقا"},
	                { -111 , !isAr?"wrong mobile number" : "رقم الجوال خاطئ"},
	                { -110, !isAr?"wrong username or password" : "الرجاء التأكد من اسم المستخدم و كلمة المرور"},
	                { -100, !isAr?"missing parameters" : "الرجاء مراجعة المدخلات والتأكد منها"}
                };
                }
                return _NewContactsErrorCodes;
            }
        }

        static Dictionary<int, string> _ResetPasswordErrorCodes;

        /// <summary>
        /// Lacks the -100 entry that most tables have; -110 covers an unknown username or mobile,
        /// and -123 an unsupported mobile number, like -123 in RegisterErrorCodes.
        /// </summary>
        public static Dictionary<int, string> ResetPasswordErrorCodes
        {
            get
            {
                if (_ResetPasswordErrorCodes == null)
                {
                    _ResetPasswordErrorCodes = new Dictionary<int, string>
                    {
                        { -110 , !isAr?"wrong username or mobile number":"إما ان اسم المستخدم غير مسجلان أو أن رقم الجوال كذلك ! " },
                        { -123 , !isAr?"this mobile number not supported":"رقم الجوال المدخل غير مدعوم !" }
                    };
                }
                return _ResetPasswordErrorCodes;
            }
        }

        static Dictionary<int, string> _ActivateAccountErrorCodes;

        /// <summary>
        /// -111 means the account was not activated and 999 that activation succeeded.
        /// </summary>
        public static Dictionary<int, string> ActivateAccountErrorCodes
        {
            get
            {
                if (_ActivateAccountErrorCodes == null)
                {
                    _ActivateAccountErrorCodes = new Dictionary<int, string>
                    {
                        { -100 , !isAr?"missing parameters":"الرجاء مراجعة المدخلات والتأكد منها" },
                        { -111 , !isAr?"account not activated":"لم يتم تفعيل الحساب" },
                        { -110 , !isAr?"wrong user name or password":"الرجاء التأكد من اسم المستخدم و كلمة المرور"},
                        { 999 , !isAr?"account activated":"تم تفعيل الحساب"}
                    };
                }
                return _ActivateAccountErrorCodes;
            }
        }

        static Dictionary<int, string> _GroupContact;

        /// <summary>
        /// -114 reports a group that does not belong to the current user.
        /// </summary>
        public static Dictionary<int, string> GroupContact
        {
            get
            {
                if (_GroupContact == null)
                {
                    _GroupContact = new Dictionary<int, string> 
                    {
		                {-113 , !isAr? "No Contact for User" : "لا يوجد جهات اتصال للمستخدم الحالي"},
		                { -112,!isAr?"invalid Page" : "الصفحة المطلوبة غير صالحة"},
		                { -114 , !isAr?"group  not for  user":"المجموعة المطلوبة ليست للمستخدم الحالي" },
                        { -110, !isAr? "User name and password Wrong" : "الرجاء التأكد من اسم المستخدم و كلمة المرور"},
                        { -100, !isAr?"Missing parameters":"الرجاء مراجعة المدخلات والتأكد منها" }
                    };
                }
                return _GroupContact;
            }
        }

        static Dictionary<int, string> _UserContact;

        /// <summary>
        /// Rebuilt after each language change like every other table; the set of codes stays fixed
        /// and only the texts switch.
        /// </summary>
        public static Dictionary<int, string> UserContact
        {
            get
            {
                if (_UserContact == null)
                {
                    _UserContact = new Dictionary<int, string> 
                    {
                        {-112,  !isAr? "no contacts for user" : "لا يوجد جهات اتصال للمستخدم الحالي"},
	                    {-111, !isAr?"invalid page" : "الصفحة المطلوبة غير صالحة"},
                        {-110, !isAr?"User name and password Wrong" : "الرجاء التأكد من اسم المستخدم و كلمة المرور" },
                        {-100,  !isAr?"Missing parameters":"الرجاء مراجعة المدخلات والتأكد منها" }
                    };
                }
                return _UserContact;
            }
        }
    }
}
