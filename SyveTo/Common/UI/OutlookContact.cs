/*
 * Plain data holder for one contact's name, email and mobile.
 */
namespace SyveTo.Common.UI
{
    public class OutlookContact
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
    }
}
