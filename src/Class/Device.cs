/*
 * Plain data shape for a device record with customer, device, account and contact fields;
 * intercom_birthdate is held as an int, not a date.
 */
namespace SolroRix.Class
{
    class Device
    {
        public int customer_id { get; set; }
        public string device_id { get; set; }
        public string account_tag { get; set; }
        public string name_alias { get; set; }
        public string intercom_username { get; set; }
        public string intercom_phone { get; set; }
        public int intercom_birthdate { get; set; }
        public string intercom_postcode { get; set; }
    }
}
