namespace @global
{
    /// <summary>A user of the program and its rights (asterisk.privileges); also the remembered login.</summary>
    public class Privilege
    {
        public int Id { get; set; }
        public string User { get; set; }
        public string Pass { get; set; }
        /// <summary>Remember me.</summary>
        public bool Select { get; set; }
        public bool IsAdmin { get; set; }
        public string PhysicalExt { get; set; }
        public int TimeForInCamingCall { get; set; }
        public string Exten_fop2 { get; set; }
        public string Password_fop2 { get; set; }
        public string UsrSms { get; set; }
        public string PassSms { get; set; }
        /// <summary>0 a message (Push), 1 a questionnaire.</summary>
        public int QuestionnaireOrMesege { get; set; }
        /// <summary>The names of the pages of Main's menu the user may open, or "הכל".</summary>
        public string Visual_Page { get; set; }
        public bool IfThereIsWhatch { get; set; }
        public string Extensions { get; set; }
        public bool CanAddGroups { get; set; }
        public string Mail { get; set; }
    }
}
