namespace @global
{
    /// <summary>The company's settings (asterisk.company_settings), shared by every user of the PBX.</summary>
    public class CampnyDitales
    {
        public string WhachAfterMe { get; set; }
        public string NumExtOpenDoor { get; set; }
        public string NumOpenDoor { get; set; }
        /// <summary>The price of one minute.</summary>
        public float NumSecon { get; set; }
        /// <summary>The default monthly top-up, in seconds.</summary>
        public double Limit_amount_add { get; set; }
        public string LimitMailExceptionAlert { get; set; }
        /// <summary>The user that runs the monthly top-up, or "כל המשתמשים".</summary>
        public string UserAdministrator { get; set; }
    }
}
